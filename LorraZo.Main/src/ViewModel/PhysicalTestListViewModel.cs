/*
 * A named list of physical tests built from a list the caller supplies; nothing is loaded here.
 * PTListViewModelBase does the initialisation, and DisplayName returns the list name given at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using LorraZo.Main.ViewModel;

using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public class PhysicalTestListViewModel : PTListViewModelBase
    {
        #region Fields
        private string _listName;
        #endregion

        #region Constructor
        public PhysicalTestListViewModel(PTCreationViewModelBase parent, String listName, List<IPhysicalTest> favTests)
            : base(parent)
        {
            _listName = listName;
            InitialisePhysicalTests(favTests, false);
        }
        #endregion // Constructor

        #region Presentation Properties

        public override string DisplayName
        {
            get
            {
                return _listName;
            }
        }

        #endregion // Presentation Properties

        
    }
}
