/*
 * Loads the standard strength protocols once at construction and splits them into groups by
 * ProtGroup, exposing one ProtStrengthGroupVM per group. The protocol items call back into this
 * view model, which forwards the preview request to the ITrainingEditor parent. It also keeps a
 * single selection across all groups by clearing every group before marking one protocol. Disposal
 * unregisters from the messenger, disposes the groups and nulls the list, after which the cancel
 * and select methods find no groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.StringResource.StringHelpers;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Training strength protocol standards.
    /// </summary>
    public class TrainingProtStrengthViewModel : ViewModelBase
    {
        //####################################################################################################

        #region FIELDS

        /// <summary>
        /// Parent.
        /// </summary>
        private ITrainingEditor _parent;

        /// <summary>
        /// Disposing.
        /// </summary>
        private bool disposed;

        #endregion


        //####################################################################################################

        #region CONSTRUCTORS, INITIALISATION, DISPOSING

        /// <summary>
        /// Creates the view model and loads the strength protocols.
        /// </summary>
        /// <param name="parent">Training editor.</param>
        public TrainingProtStrengthViewModel(ITrainingEditor parent)
        {
            _parent = parent;
            // Groups are built in the constructor, so ProtStrengthGroups is populated (possibly
            // empty) as soon as the object exists. Each group receives this instance as its
            // callback target.
            InitialiseProtocolStrengths();
        }


        /// <summary>
        /// Loads the strength protocols and groups them.
        /// </summary>
        private void InitialiseProtocolStrengths()
        {
            ProtStrengthGroups = new List<ProtStrengthGroupVM>();

            // get strength protocols from database
            List<ProtStrength> protStrengthFromDB;
            using (var uow = new UnitOfWork())
            {
                var errorCodeApp = uow.TrainingProtStrengths.GetProtStrengths(out protStrengthFromDB);
                // ErrorCodeApp.NONE means success. For any other code the user sees a status
                // dialog through the messenger, and loading continues with whatever the repository
                // put into the out list.
                if (errorCodeApp != ErrorCodeApp.NONE)
                {
                    var status = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errorCodeApp));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                }
            }

            // A failed read may leave no list at all; the view then shows no groups.
            if (protStrengthFromDB == null)
                return;

            // Each distinct ProtGroup string becomes one group, in order of first appearance. For
            // protocols with groups X, Y, X, the loop below creates two group view models, and the
            // X group holds two protocols.
            var uniqueProtGroups = protStrengthFromDB.Select(p => p.ProtGroup).Distinct().ToList();

            foreach (string group in uniqueProtGroups)
            {
                List<ProtStrength> protListGroup = protStrengthFromDB.Where(p => p.ProtGroup == group).ToList();
                // The raw group key is only used to match protocols; the group view model receives
                // this display name instead.
                string nameProtGroup = ProtocolStrings.GetName(group);

                var protGroupVM = new ProtStrengthGroupVM(this, nameProtGroup, protListGroup);
                ProtStrengthGroups.Add(protGroupVM);
            }
        }
        #endregion



        //####################################################################################################

        #region PROPERTIES

        /// <summary>
        /// list of strength protocol groups.
        /// </summary>
        public List<ProtStrengthGroupVM> ProtStrengthGroups
        {
            get;
            set;
        }

        #endregion



        //####################################################################################################
        #region METHODS

        /// <summary>
        /// On enabling preview of standard protocols for strength machines.
        /// </summary>
        public void OnProtStrengthShow(ProtStrengthVM item)
        {
            // The null-conditional call makes this a no-op when the view model has no parent
            // editor. The editor opens the preview and then calls SelectSingleItem.
            _parent?.OnProtStrengthPreviewEnabled(item);
        }


        /// <summary>
        /// Cancels selection (disables) all protocols in the list.
        /// </summary>
        public void CancelSelection()
        {
            // The null check covers the state after Dispose, which sets ProtStrengthGroups to null.
            if (ProtStrengthGroups != null)
            {
                foreach (var group in ProtStrengthGroups)
                    group.CancelSelection();
            }
        }


        /// <summary>
        /// Cancels all selections and selects the given protocol only.
        /// </summary>
        /// <param name="item">Protocol to select.</param>
        public void SelectSingleItem(ProtStrengthVM item)
        {
            // Clearing must come first, because setting the flag and then cancelling would clear
            // the item just selected. A null item only clears the selection.
            CancelSelection();
            if (item != null)
                item.IsProtStrengthSelected = true;
        }


        #endregion


        //####################################################################################################
        #region DISPOSING

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // If cleanup throws before disposed is set, the exception is logged, the flag
                // stays false and a later Dispose call runs the cleanup again. base.Dispose runs
                // in either case.
                try
                {
                    if (disposing)
                    {
                        // clean up managed ressources...
                        Messenger.Unregister(this);
                        if (ProtStrengthGroups != null)
                        {
                            foreach (var item in ProtStrengthGroups)
                                item?.Dispose();

                            ProtStrengthGroups = null;
                        }
                    }

                    // clean up unmanaged ressources...
                    disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // call clean up of base class
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    }
}
