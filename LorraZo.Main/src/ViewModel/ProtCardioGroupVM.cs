/*
 * Groups cardio protocols under one name for display. The constructor wraps each ProtCardio model
 * in a ProtCardioVM whose parent is the TrainingProtCardioViewModel rather than this group, so the
 * items talk to the training view model directly. The group can clear the selection flag of all
 * its items, and disposing the group disposes every item.
 */
using System;
using System.Collections.Generic;
using LorraZo.Model;
using LorraZo.StringResource.StringHelpers;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// represents a group of Cardio Protocols
    /// </summary>
    public class ProtCardioGroupVM : ViewModelBase
    {
        private TrainingProtCardioViewModel _parent;
        private bool disposed;

        public ProtCardioGroupVM(TrainingProtCardioViewModel parent, string name, List<ProtCardio> protCardios)
        {
            _parent = parent;
            ProtGroupName = name;
            ProtCardios = new List<ProtCardioVM>();

            // fill the cardios in this group
            ProtCardioVM cardioVM;
            foreach (var protCardio in protCardios)
            {
                // The item list keeps the order of protCardios, and each item is created with the
                // group's parent.
                cardioVM = new ProtCardioVM(parent, protCardio);
                ProtCardios.Add(cardioVM);
            }
        }

        public string ProtGroupName
        {
            get;
            // Fixed at construction.
            private set;
        }

        public List<ProtCardioVM> ProtCardios
        {
            get;
            // Publicly settable, so another list can replace the one built here; both Dispose and
            // CancelSelection accept null.
            set;
        }

        public void CancelSelection()
        {
            if (ProtCardios != null)
            {
                foreach (var protVM in ProtCardios)
                {
                    // Clears the flag on every item, whether it was selected or not.
                    protVM.IsProtCardioSelected = false;
                }
            }
        }

        #region destructor

        /// <summary>
        /// dispose of resouces
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The body runs only once; items are disposed and the list dropped only on explicit
            // disposal, errors are logged, and base disposal always runs.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (ProtCardios != null)
                        {
                            foreach (var protCardio in ProtCardios)
                            {
                                if (protCardio != null)
                                {
                                    protCardio.Dispose();
                                }
                            }
                            ProtCardios = null;
                        }
                    }
                    // Note disposing has been done.
                    disposed = true;
                }
                catch (Exception exc)
                {
                    LorraZo.Controller.Logger.ErrorLogFile.LogException(exc);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion destructor

    }
}
