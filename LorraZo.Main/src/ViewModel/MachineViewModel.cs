/*
 * Read-only item view model over a Machine that exposes its name, its ID and whether it counts as
 * a strength machine, for use in bound lists.
 */
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Controller;
using LorraZo.Business;
using LorraZo.StringResource;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Machine item.
    /// </summary>
    public class MachineViewModel : ViewModelBase
    {
        // model instance
        private Machine _machine;

        // status of machine
        private bool _isStrengthMachine;

        //------------------------------------------------------------------------------------------------
        #region CONSTRUCTOR

        /// <summary>
        /// Creates the item for the given machine.
        /// </summary>
        /// <param name="machine">Database machine.</param>
        public MachineViewModel(Machine machine)
        {
            // do not check for null here, take it on the chin later in the program
            _machine = machine;
            // The strength flag is computed only once here, so it does not follow later changes to
            // the machine. This constructor does no null check of its own; with a null machine,
            // MachineName and MachineID throw when read.
            _isStrengthMachine=LorraZo.Model.MachineLibrary.IsStrengthMachine(_machine);
        }

        #endregion



        //------------------------------------------------------------------------------------------------
        #region PROPERTIES

        /// <summary>
        /// Name of the machine.
        /// </summary>
        public string MachineName { get { return _machine.Name; } }

        /// <summary>
        /// ID of the machine.
        /// </summary>
        public int MachineID { get { return _machine.MachineID; } }

        /// <summary>
        /// True if the machine is a strength machine.
        /// </summary>
        public bool IsStrengthMachine { get { return _isStrengthMachine; } }




        #endregion
    }
}
