/*
 * Wraps one stored training for a read-only preview. It exposes the training's name, its warm-up,
 * main and cool-down item lists with visibility flags, and fixed column headers, and it offers two
 * commands back to the owning ITrainingEditor. Adding marks the training as included and hands it
 * to the editor's OnFavPreviewAdded. Cancelling only notifies the editor and leaves the training
 * untouched. The list-based values are computed from the wrapped training on every read rather
 * than copied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class TrainingPreviewViewModel : ViewModelBase
    {
        #region Fields

        private TrainingViewModelBase _training;
        private ITrainingEditor _parent;

        private RelayCommand _addPreviewCommand;
        private RelayCommand _cancelPreviewCommand;

        private bool disposed = false;
        #endregion  // Fields 

        #region Constructor

        public TrainingPreviewViewModel(ITrainingEditor parent, TrainingViewModelBase training)
        {
            _parent = parent;
            _training = training;

            // Headers are built once at construction. SeriesCountHeader puts "# " before the
            // localized label, so a label of Series becomes "# Series".
            ExerciseHeader = Strings.Label_Exercise;
            SeriesCountHeader = "#" + " " + Strings.Label_Series;
            TotalQ2Header = Strings.Quantity_Total;           
            ProgressionHeader = "% Progression";
        }

        #endregion // Constructor

        #region Presentation Properties

        public string Name { get { return _training.Name; } }
        public int TrainingID { get { return _training.TrainingID; } }

        public bool FixedOrderSelected
        {
            get
            {
                // Fixed order only matters with at least two main items, so a single item with
                // FixedOrder set still reports false.
                return (_training.TrainingItems.Count > 1 && _training.FixedOrder == true);
            }
        }

        public List<TrainItemViewModelBase> WarmupItems { get { return _training.WarmupItems; } }
        public List<TrainItemViewModelBase> TrainingItems { get { return _training.TrainingItems; } }
        public List<TrainItemViewModelBase> CooldownItems { get { return _training.CooldownItems; } }

        /// <summary>
        /// Each section is shown only when it holds at least one item; an empty list hides it.
        /// </summary>
        public bool WarmupItemsVisible { get { return (_training.WarmupItems.Count > 0); } }
        public bool TrainingItemsVisible { get { return (_training.TrainingItems.Count > 0); } }
        public bool CooldownItemsVisible { get { return (_training.CooldownItems.Count > 0); } }

        public string ExerciseHeader { get; private set; }
        public string SeriesCountHeader { get; private set; }
        public string TotalQ2Header { get; private set; }
        public string ProgressionHeader { get; private set; }

        #endregion // Presentation Properties

        #region Commands

        public ICommand AddPreviewedTrainingCommand
        {
            get
            {
                // Created on first read and cached, so every binding receives the same command
                // instance.
                if (_addPreviewCommand == null)
                    _addPreviewCommand = new RelayCommand((param) => AddPreviewedTraining());
                return _addPreviewCommand;
            }
        }

        public ICommand CancelPreviewedTrainingCommand
        {
            get
            {
                if (_cancelPreviewCommand == null)
                    _cancelPreviewCommand = new RelayCommand((param) => CancelPreviewedTraining());
                return _cancelPreviewCommand;
            }
        }

        #endregion // Commands

        #region Functionality

        private void AddPreviewedTraining()
        {
            // IsIncluded is set before the editor is told, so the editor receives a training that
            // is already flagged.
            _training.IsIncluded = true;
            _parent.OnFavPreviewAdded(_training);
        }
        private void CancelPreviewedTraining()
        {
            _parent.OnFavPreviewCancelled();
        }

        /// <summary>
        /// No owned resources are released here. The flag makes repeated calls do nothing, so
        /// base.Dispose runs on the first call only.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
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

        #endregion // Functionality
    }
}
