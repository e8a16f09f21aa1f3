/*
 * Forwards a double-click on a patient row to OnPatientDoubleClick on the parent of the bound
 * PatientListViewModel. The handler is attached to every list item through the item container
 * style, so it fires for a row, not for empty list space.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.Main.HelperFunctions;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// This user control handles the notation of finding a patient, and where to go after by double click
    /// in the patient list
    /// </summary>
    public partial class SelectPatientList : UserControl
    {
        #region Constructor
        public SelectPatientList()
        {
            InitializeComponent();
        }
        #endregion // Constructor

        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            try
            {
                // The double-click is ignored unless the DataContext is a PatientListViewModel
                // with a parent; any exception from the parent's handler is logged and swallowed.
                if ((this.DataContext is PatientListViewModel) == false)
                {
                    return;
                }
                if ((this.DataContext as PatientListViewModel).Parent == null)
                {
                    return;
                }
                (this.DataContext as PatientListViewModel).Parent.OnPatientDoubleClick();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : ListViewItem_MouseDoubleClick()");
                ErrorLogFile.LogException(ex);
            }
        }
    }
}
