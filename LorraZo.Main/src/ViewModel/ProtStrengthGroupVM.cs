/*
 * Wraps a named group of strength protocols as a list of ProtStrengthVM children, one for each
 * ProtStrength passed in. Each child is built with the TrainingProtStrengthViewModel given to the
 * constructor, not with this group. CancelSelection clears the selection flag on every child.
 * Dispose disposes the children and then sets the list to null, so after disposal CancelSelection
 * does nothing.
 */
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using System;
using System.Collections.Generic;

namespace LorraZo.Main.ViewModel
{
    public class ProtStrengthGroupVM : ViewModelBase
    {
        /// <summary>
        /// Stored at construction; no other shown member of this class reads it.
        /// </summary>
        private TrainingProtStrengthViewModel _parent;

        public ProtStrengthGroupVM(TrainingProtStrengthViewModel parent, string name, List<ProtStrength> protStrengths)
        {
            _parent = parent;

            ProtGroupName = name;
            ProtStrengths = new List<ProtStrengthVM>();

            foreach (ProtStrength pS in protStrengths)
            {
                // The outer parent is handed straight to each child, so children talk to
                // TrainingProtStrengthViewModel directly and never to this group.
                ProtStrengthVM newGroup = new ProtStrengthVM(parent, pS);
                ProtStrengths.Add(newGroup);
            }
        }

        public string ProtGroupName { get; private set; }        
        public List<ProtStrengthVM> ProtStrengths { get; set; }

        public void CancelSelection()
        {
            // ProtStrengths can be null after Dispose or through its public setter, so the null
            // check keeps this from throwing.
            if (ProtStrengths != null)
            {
                foreach (ProtStrengthVM pStrength in ProtStrengths)
                {
                    pStrength.IsProtStrengthSelected = false;
                }
            }
        }

        #region Dispose new/remove

        bool disposed = false;

        /// <summary>
        /// Dispose data binding sources registered in this class and dispose 
        /// lower level ViewModels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (ProtStrengths != null)
                        {
                            foreach (ProtStrengthVM vm in ProtStrengths)
                            {
                                if (vm != null)
                                {
                                    vm.Dispose();
                                }
                            }
                            // Dropping the list means a second Dispose call or a later
                            // CancelSelection finds nothing to act on.
                            this.ProtStrengths = null;
                        }
                    }
                    this.disposed = true;                    
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);  // dispose should not ordinarly throw exceptions, so just log in error file
                }
                finally
                {
                    // Runs in finally, so base cleanup happens even if a child's Dispose throws;
                    // in that case the remaining children are skipped and disposed stays false.
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
