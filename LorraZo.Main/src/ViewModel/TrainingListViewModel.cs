/*
 * Loads the stored favourite trainings through a UnitOfWork and wraps each one as a
 * FavTrainingViewModel owned by this list. It exposes them through the default collection view,
 * sorted by name. A load failure is reported through IsVMOk and LastVMError rather than by an
 * exception, and in that case the collection and view are never created. Dispose unregisters
 * messages and disposes the wrapped trainings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

using LorraZo.Common.Extensions;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public class TrainingListViewModel : TrainingListViewModelBase
    {
        #region Fields

        private String _listName;

        private bool disposed = false;
        #endregion  // Fields 

        #region Constructor
        public TrainingListViewModel(ITrainingEditor parent, String listName)
            : base(parent)
        {
            _listName = listName;

            #region Load from the DB
            List<IFavTraining> favTrainings;
            using (UnitOfWork unit = new UnitOfWork())
            {
                // The unit of work is disposed by the using block before any training is wrapped.
                ErrorCodeApp ec = unit.FavTrainings.GetTrainings(out favTrainings);
                if (ec != ErrorCodeApp.NONE)
                {
                    // Returning here leaves _trainings and _collectionView null, so callers must
                    // check IsVMOk before using the list.
                    IsVMOk = false;
                    LastVMError = ec;
                    return;
                }
            }
            #endregion 

            InitialiseTrainings(favTrainings);
            IsVMOk = true;
        }
        private void InitialiseTrainings(List<IFavTraining> favTrainings)
        {
            _trainings = new ObservableCollection<TrainingViewModelBase>();

            if (favTrainings != null)
            {
                FavTrainingViewModel model;
                foreach (IFavTraining favTraining in favTrainings)
                {
                    model = new FavTrainingViewModel(this, favTraining);
                    if (model != null)
                        _trainings.Add(model);
                }
            }

            // The default view is shared by every binding to Trainings that declares no view of
            // its own, so they all share its sort, filter and current item.
            _collectionView = CollectionViewSource.GetDefaultView(this.Trainings);
            if (_collectionView == null)
                throw new NullReferenceException("collectionView");

            // Sorting affects only the view; Trainings keeps the order in which the repository
            // returned the items.
            _collectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            // Deselect any selected object
            _collectionView.MoveCurrentToPosition(-1);

            // Subscribed after the reset to -1 so that the initial deselection never reaches the
            // editor.
            _collectionView.CurrentChanged += new EventHandler(OnCollectionViewCurrentChanged);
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

        #region Commands

        #endregion // Commands

        #region Functionality
        public override void OnTrainingDeleteRequest(TrainingViewModelBase item)
        {
        }
        #region IDisposable Members

        /// <summary>
        /// The body runs only once. Wrapped trainings are disposed only on explicit disposal, any
        /// failure is logged and swallowed, and base.Dispose still runs from the finally block on
        /// that first call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();

                        if (_trainings != null)
                        {
                            foreach (TrainingViewModelBase training in _trainings)
                            {
                                if (training != null && training is FavTrainingViewModel)
                                    (training as FavTrainingViewModel).Dispose();
                            }
                        }
                    }
                    this.disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
        #endregion // Functionality
    }
}
