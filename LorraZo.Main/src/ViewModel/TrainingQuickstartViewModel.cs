/*
 * Lists the stored quickstart trainings for a training editor and passes preview and selection
 * events from the list items up to that editor. The list is read once from the repository when the
 * model is built; a failed read shows an error dialog through the messenger, and whatever list the
 * read returned is still used. Each item gets this model as its owner, and CancelSelection clears
 * every item's selection flag.
 */
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using System.Collections.Generic;
using LorraZo.Common;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class TrainingQuickstartViewModel : ViewModelBase
    {
        private List<QuickstartNameViewModel> _displayQuickstarts;

        private ITrainingEditor _parent;

        public TrainingQuickstartViewModel(ITrainingEditor parent) 
        {
            _parent = parent;
            InitialiseQuickstarts();
        }

        private void InitialiseQuickstarts()
        {
            _displayQuickstarts = new List<QuickstartNameViewModel>();

            List<QuickstartName> quickstarts;
            using (UnitOfWork UoW = new UnitOfWork())
            {
                ErrorCodeApp status = UoW.QuickstartTrainings.GetQuickstartNames(out quickstarts);
                if (status != ErrorCodeApp.NONE)
                {
                    GeneralStatusViewModel statusVM = new GeneralStatusViewModel(StringResource.Strings.ErrENT_Error, Business.StringLibrary.GetErrorCodeAppString(status));
                    Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusVM);
                }
            }

            // A null or empty result simply leaves DisplayQuickstarts as an empty list, never
            // null.
            if (quickstarts != null && quickstarts.Count > 0)
            {
                QuickstartNameViewModel newItem;
                foreach (QuickstartName item in quickstarts)
                {
                    newItem = new QuickstartNameViewModel(this, item);
                    if (newItem != null)
                        _displayQuickstarts.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Filled only in the constructor and never replaced; it raises no change notifications.
        /// </summary>
        public List<QuickstartNameViewModel> DisplayQuickstarts
        {
            get { return _displayQuickstarts; }
        }

        public void OnQuickstartShow(QuickstartNameViewModel item)
        {
            // With no parent editor the preview request is dropped.
            if (_parent != null)
                _parent.OnQuickstartPreviewEnabled(item);
        }

        public void OnQuickstartSelectionChanged(QuickstartNameViewModel item)
        {
            if (_parent != null)
                _parent.OnQuickstartSelectionChanged(item);
        }

        public void CancelSelection()
        {
            // Sets IsQuickstartSelected to false on every item; the parent is not notified from
            // here.
            if (_displayQuickstarts != null)
            {
                foreach (QuickstartNameViewModel item in _displayQuickstarts)
                {
                    item.IsQuickstartSelected = false;
                }
            }
        }
    }
}
