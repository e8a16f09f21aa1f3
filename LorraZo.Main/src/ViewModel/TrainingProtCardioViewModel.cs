/*
 * Loads the standard cardio protocols once at construction and splits them into groups by
 * ProtGroup, exposing one ProtCardioGroupVM per group. The group items call back into this view
 * model. It forwards preview and selection events to the ITrainingEditor parent. It also keeps a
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
    /// Training cardio protocol standards.
    /// </summary>
    public class TrainingProtCardioViewModel : ViewModelBase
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
        /// Creates the view model and loads the cardio protocols.
        /// </summary>
        /// <param name="parent">Training editor.</param>
        public TrainingProtCardioViewModel(ITrainingEditor parent)
        {
            _parent = parent;
            // Groups are built in the constructor, so ProtCardioGroups is populated (possibly
            // empty) as soon as the object exists. Each group receives this instance as its
            // callback target.
            InitialiseProtocolCardios();
        }


        /// <summary>
        /// Loads the cardio protocols and groups them.
        /// </summary>
        private void InitialiseProtocolCardios()
        {
            ProtCardioGroups = new List<ProtCardioGroupVM>();

            // get cardio protocols from database
            List<ProtCardio> protCardioFromDB;
            using (var uow = new UnitOfWork())
            {
                var errorCodeApp = uow.TrainingProtCardios.GetProtCardios(out protCardioFromDB);
                // ErrorCodeApp.NONE means success. For any other code the user sees a status
                // dialog through the messenger, but loading continues with whatever the repository
                // put into the out list.
                if (errorCodeApp != ErrorCodeApp.NONE)
                {
                    var status = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errorCodeApp));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                }
            }


            // Each distinct ProtGroup string becomes one group. For protocols with groups X, Y, X,
            // the loop below creates two group view models, and the X group holds two protocols.
            var UniqueProtGroups = protCardioFromDB.Select(p => p.ProtGroup).Distinct().ToList();

            foreach (string group in UniqueProtGroups)
            {
                List<ProtCardio> protListGroup = protCardioFromDB.Where(p => p.ProtGroup == group).ToList();
                // The raw group key is only used to match protocols; the group view model receives
                // this display name instead.
                string nameProtGroup = ProtocolStrings.GetName(group);

                var protGroupVM = new ProtCardioGroupVM(this, nameProtGroup, protListGroup);
                ProtCardioGroups.Add(protGroupVM);
            }

        }
        #endregion



        //####################################################################################################

        #region PROPERTIES

        /// <summary>
        /// list of cardio protocol groups.
        /// </summary>
        public List<ProtCardioGroupVM> ProtCardioGroups
        {
            get;
            set;
        }

        #endregion



        //####################################################################################################
        #region METHODS

        /// <summary>
        /// On enabling preview of standard protocols for cardiovascular machines.
        /// </summary>
        public void OnProtCardioShow(ProtCardioVM item)
        {
            // The null-conditional call makes this a no-op when the view model has no parent
            // editor.
            _parent?.OnProtCardioPreviewEnabled(item);
        }


        /// <summary>
        /// On Selection change of standard protocols for cardiovascular machines.
        /// </summary>
        public void OnProtCardioSelectionChanged(ProtCardioVM item)
        {
            _parent?.OnProtCardioSelectionChanged(item);
        }



        /// <summary>
        /// Cancels selection (disables) all protocols in the list.
        /// </summary>
        public void CancelSelection()
        {
            // The null check covers the state after Dispose, which sets ProtCardioGroups to null.
            if (ProtCardioGroups != null)
            {
                foreach (var group in ProtCardioGroups)
                    group.CancelSelection();
            }
        }


        /// <summary>
        /// Cancels all selections and selects the given protocol only.
        /// </summary>
        /// <param name="item">Protocol to select.</param>
        public void SelectSingleItem(ProtCardioVM item)
        {
            // Clearing must come first, because setting the flag and then cancelling would clear
            // the item just selected. A null item throws here, after all other selections have
            // already been cleared.
            CancelSelection();
            item.IsProtCardioSelected = true;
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
                        if (ProtCardioGroups != null)
                        {
                            foreach (var item in ProtCardioGroups)
                                item?.Dispose();

                            ProtCardioGroups = null;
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
