/*
 * Lets the patient list be sorted by clicking a column header and keeps the selected patient
 * visible when the control loads. Each header's Tag names the property to sort by. SortClick
 * replaces the list's single sort description and moves a SortAdorner arrow to the clicked header.
 * The two fields at the bottom remember the current column and direction between clicks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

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
    /// Interaction logic for PatientList.xaml
    /// </summary>
    public partial class PatientList : UserControl
    {
        #region Constructor
        public PatientList()
        {
            InitializeComponent();
        }
        #endregion // Constructor

        private void SortClick(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader column = (sender as GridViewColumnHeader);
                string sortBy = column.Tag as string;
                // Only one sort column is active at a time: the previous arrow and sort are
                // removed before the new ones are added.
                if (_CurSortCol != null)
                {
                    AdornerLayer.GetAdornerLayer(_CurSortCol).Remove(_CurAdorner);
                    ListViewPatients.Items.SortDescriptions.Clear();
                }

                // Example: the first click on Surname sorts ascending, a second sorts descending,
                // a third ascending again; switching to FirstName always starts ascending.
                ListSortDirection newDir = ListSortDirection.Ascending;
                if (_CurSortCol == column && _CurAdorner.Direction == newDir)
                    newDir = ListSortDirection.Descending;

                _CurSortCol = column;
                _CurAdorner = new SortAdorner(_CurSortCol, newDir);
                AdornerLayer.GetAdornerLayer(_CurSortCol).Add(_CurAdorner);
                ListViewPatients.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : SortClick()");
                ErrorLogFile.LogException(ex);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (ListViewPatients == null)
            {
                return;
            }
            try
            {
                int index = ListViewPatients.SelectedIndex;
                // Only an in-range selection holding a PatientNameViewModel is scrolled into view;
                // with no selection nothing happens.
                if (index >= 0 && index < ListViewPatients.Items.Count)
                {
                    PatientNameViewModel patient = ListViewPatients.Items[index] as PatientNameViewModel;
                    if (patient == null)
                        return;
                    ListViewPatients.ScrollIntoView(patient);
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : UserControl_Loaded()");
                ErrorLogFile.LogException(ex);
            }
        }

        #region Data members
        /// <summary>
        /// Null until the first header click; SortClick compares against it to detect a repeat
        /// click on the same column.
        /// </summary>
        GridViewColumnHeader _CurSortCol = null;
        SortAdorner _CurAdorner = null;
        #endregion // Data members
    }
}
