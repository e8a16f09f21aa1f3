/*
 * Adds a delete action to an extra test that belongs to a physical test. The command hands this
 * instance to the owning PT concept viewmodel, which performs the actual removal, so this class
 * keeps no removal state of its own. The two constructors differ only in how the base extra test
 * is built: from an ID or from an existing ExtraTestViewModel.
 */
using System.Windows.Input;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.TransferInterface;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.TransferController;
using LorraZo.DataAccess.Repositories;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Interfaces;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Deletable extra test viewmodel.
    /// </summary>
    public class ExtraTestDeletableViewModel : ExtraTestViewModel
    {
        #region Fields

        /// <summary>
        /// Receives the removal callback. DeleteExtraTest calls it without a null check, so a
        /// parent must be supplied.
        /// </summary>
        private PTConceptViewModelBase _parent;

        RelayCommand _deleteExtraTestCommand;

        #endregion // Fields

        #region Constructors

        public ExtraTestDeletableViewModel(PTConceptViewModelBase parent, int extraID)
            : base(extraID)
        {
            _parent = parent;
        }

        public ExtraTestDeletableViewModel(PTConceptViewModelBase parent, ExtraTestViewModel extra)
            : base(extra)
        {
            _parent = parent;
        }

        #endregion // Constructors
        
        #region Commands

        /// <summary>
        /// Returns the command that, when invoked, attempts
        /// to delete this extra test and notifies parent viewmodel
        /// </summary>
        public ICommand DeleteExtraTestCommand
        {
            get
            {
                // Created on first read and reused afterwards. No CanExecute predicate is passed
                // to RelayCommand.
                if (_deleteExtraTestCommand == null)
                    _deleteExtraTestCommand = new RelayCommand(param => DeleteExtraTest());

                return _deleteExtraTestCommand;
            }
        }
        #endregion // Commands

        #region Private Helpers
        
        void DeleteExtraTest()
        {
            _parent.OnPhysicalTestExtraTestRemoved(this);
        }

        #endregion // Private Helpers
    }
}
