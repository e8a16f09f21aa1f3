/*
 * Shows a preview of one cardio protocol and hands off to equipment selection once the user
 * confirms. The constructor keeps the protocol, selects the Train stage by default and builds a
 * ProtocolCardioDetailVM. That detail model loads the editable values and computes the total.
 * Whenever the detail total changes, it calls back OnTotalQ2Updated so the preview's total text
 * refreshes. Cancel and OK do no work here: cancel goes to the parent editor, and OK resets the
 * parent's cardio equipment view model and sends it to the dialog messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// View model for the cardio protocol preview window; it owns the training stage choice and the
    /// protocol header texts, while the series values live in ProtCardioDetail.
    /// </summary>
    public class ProtocolCardioPreviewVM : ViewModelBase
    {
        private OptionTrainingStage _selectedTrainingStage;
        private List<OptionTrainingStage> _trainingStageOptions;
        /// <summary>
        /// Editor that opened the preview; cancellation and the equipment view model both come from
        /// it, so it must be non-null before either command runs.
        /// </summary>
        private ITrainingEditor _parent;

        private RelayCommand _closeProtCardioCommand;
        private RelayCommand _okProtCardioCommand;

        /// <summary>
        /// Set on the first Dispose call so that later calls skip the body and reach the base
        /// Dispose only once.
        /// </summary>
        private bool disposed;

        #region Constructor

        /// <summary>
        /// Creates the View Model
        /// </summary>
        /// <param name="parent">Parent overseeing the current window, needed for delegate function calls.</param>
        /// <param name="protCardio">Protocol Cardio definitions, used to draw the window.</param>
        public ProtocolCardioPreviewVM(ITrainingEditor parent, ProtCardioVM protCardio)
        {
            _parent = parent;

            // Step 1/4 : Training Stage
            _trainingStageOptions = InitialiseTrainingStageOptions();
            // The stage starts as Train; if the option list lacked Train this would be null, and
            // SelectedTrainingStageValue would still fall back to Train.
            _selectedTrainingStage =
                GetSelectedTrainingStage(TrainingStageOptions, TrainStage.TRAIN_POWER);

            // ProtocolCardio must be assigned before the detail is built, because ProtCardioID
            // reads from it; the detail constructor already calls OnTotalQ2Updated while
            // ProtCardioDetail is still null.
            ProtocolCardio = protCardio;

            // Step 2/4: Exercise Parameters
            ProtCardioDetail = new ProtocolCardioDetailVM(this, ProtCardioID);
        }

        /// <summary>
        /// Creates a list containing the options in the combo box for the Training Stage.
        /// </summary>
        /// <returns>List of combo box options</returns>
        private List<OptionTrainingStage> InitialiseTrainingStageOptions()
        {
            return new List<OptionTrainingStage>()
            {
                new OptionTrainingStage(Strings.TrainStage_Warmup, TrainStage.WARMING_UP),
                new OptionTrainingStage(Strings.TrainStage_Train, TrainStage.TRAIN_POWER),
                new OptionTrainingStage(Strings.TrainStage_CoolDown, TrainStage.COOLING_DOWN)
            };
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the Protocol Cardio ID; the editors compare it to decide whether a new preview is
        /// needed.
        /// </summary>
        public string ProtCardioID
        {
            get { return ProtocolCardio.ProtCardioID; }
        }

        /// <summary>
        /// Gets the Protocol Cardio Name.
        /// </summary>
        public string ProtCardioName
        {
            get { return ProtocolCardio.Name; }
        }

        /// <summary>
        /// Gets the Protocol Cardio Goal.
        /// </summary>
        public string ProtCardioGoal
        {
            // Prefixes the goal with the localised label, e.g. the goal text appears after the
            // label and a colon plus space.
            get { return Strings.Label_Goal + ": " + ProtocolCardio.Goal; }
        }

        /// <summary>
        /// Gets the protocol exercise details for Step 2/4
        /// </summary>
        public ProtocolCardioDetailVM ProtCardioDetail { get; set; }

        /// <summary>
        /// Gets the total Q2 converted into a more read friendly format.
        /// </summary>
        public string ProtCardioTotal
        {
            get
            {
                // Null while the detail is still being constructed, so a total notification raised
                // from inside that constructor reads an empty string here.
                if (ProtCardioDetail != null)
                {
                    return Strings.Quantity_Total + ": " + ProtCardioDetail.TotalQ2String;
                }
                return "";
            }
        }

        /* Step 1/4 : Training Stage - BEGIN ------------*/

        /// <summary>
        /// Sets and gets the selected training stage
        /// </summary>
        public OptionTrainingStage SelectedTrainingStage
        {
            get { return _selectedTrainingStage; }
            set
            {
                // A null or identical value is ignored, so once a stage is chosen the binding can
                // never clear it and no change event repeats.
                if (value == null || value == _selectedTrainingStage)
                {
                    return;
                }

                _selectedTrainingStage = value;
                OnPropertyChanged("SelectedTrainingStage");
            }
        }

        /// <summary>
        /// Gets the selected training stage value.
        /// This is not a settable as if no valid selection exists the default must be Train.
        /// </summary>
        public TrainStage SelectedTrainingStageValue
        {
            get
            {
                // Callers always get a usable enum value: Train stands in whenever no option is
                // selected.
                if (SelectedTrainingStage == null)
                {
                    return TrainStage.TRAIN_POWER;
                }
                return SelectedTrainingStage.Value;
            }
        }

        /// <summary>
        /// Gets the options in the Training Stage combo box, including the display text and the enum value
        /// </summary>
        public List<OptionTrainingStage> TrainingStageOptions
        {
            get
            {
                // The constructor already fills the list, so this only rebuilds it if the field
                // was never set.
                if (_trainingStageOptions == null)
                {
                    _trainingStageOptions = InitialiseTrainingStageOptions();
                }

                return _trainingStageOptions;
            }
        }

        /* Step 1/4 : Training Stage - END ------------ */

        #endregion

        private ProtCardioVM ProtocolCardio { get; set; }

        #region functions

        /// <summary>
        /// This function is called by the Protocol Cardio Detail View Model to make the window
        /// title for total recalculate itself.
        /// </summary>
        public void OnTotalQ2Updated()
        {
            // Only raises the property name; the text itself is rebuilt from ProtCardioDetail on
            // the next read of ProtCardioTotal.
            OnPropertyChanged("ProtCardioTotal");
        }

        #endregion

        #region commands

        #region close window

        public ICommand CloseProtCardioCommand
        {
            get
            {
                // Created on first access and reused, so the view binds to the same command
                // instance every time.
                if (_closeProtCardioCommand == null)
                {
                    _closeProtCardioCommand = new RelayCommand(
                        param => CloseProtCardio()
                    );
                }
                return _closeProtCardioCommand;
            }
        }

        #endregion

        #region ok window

        public ICommand OkProtCardioCommand
        {
            get
            {
                if (_okProtCardioCommand == null)
                {
                    _okProtCardioCommand = new RelayCommand(
                        param => OkProtCardio()
                    );
                }
                return _okProtCardioCommand;
            }
        }

        #endregion

        /// <summary>
        /// Prematurely close the protocol cardio preview window.
        /// </summary>
        public void CloseProtCardio()
        {
            // The preview takes no cleanup action of its own; closing is left entirely to the
            // parent.
            _parent.OnProtCardioPreviewCancelled();
        }

        /// <summary>
        /// Prepare and opens the equipment and settings for the selected exercise.
        /// </summary>
        private void OkProtCardio()
        {
            // The parent's equipment view model is reset before it is sent, then passed as the
            // payload of the show message so the listener opens the equipment dialog on that same
            // instance. The dialog's OK later calls the parent's OnProtCardioPreviewAdded, which
            // reads ProtCardioDetail and SelectedTrainingStageValue from this preview.
            _parent.ProtCardioEquip.ResetSelection();
            Messenger.NotifyColleagues("SHOW_DIALOG_PROT_CARDIO_EQUIP", _parent.ProtCardioEquip);
        }

        /// <summary>
        /// Finds the option to select in the training stage combo box, based on a specific enum value.
        /// </summary>
        /// <param name="options">Options containing the training stage values.</param>
        /// <param name="val">Value the search for.</param>
        /// <returns>Option with the selected value.</returns>
        private OptionTrainingStage GetSelectedTrainingStage(List<OptionTrainingStage> options, TrainStage val)
        {
            // Returns the first option whose enum equals val, or null when the list is null or
            // holds no match.
            if (options != null)
            {
                return
                    options
                        .Where(o => o.Value.Equals(val))
                        .FirstOrDefault();
            }

            return null;
        }

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // A second call skips the body entirely, so base.Dispose runs only once; the finally
            // block makes sure it still runs if the body throws.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        Messenger.Unregister(this);
                        // The detail was created by this preview and is released with it.
                        if (ProtCardioDetail != null)
                            ProtCardioDetail.Dispose();
                    }

                    disposed = true;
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

    }
}
