/*
 * Shows a read-only preview of one strength protocol and hands off to equipment selection once the
 * user confirms. The constructor loads the protocol, selects the Train stage by default and builds
 * a ProtocolStrengthDetailVM. That detail model loads the editable values and computes the total.
 * Whenever the detail total changes, it calls back OnTotalQ2Updated so the preview's total text
 * refreshes. Cancel and OK do no work here: cancel goes to the parent editor, and OK resets the
 * parent's equipment view model and sends it to the dialog messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// View model for the preview window; it owns the training stage choice and the protocol header
    /// texts, while the per-series values live in ProtStrengthDetail.
    /// </summary>
    public class ProtocolStrengthPreviewVM : ViewModelBase
    {
        private OptionTrainingStage _selectedTrainingStage;
        private List<OptionTrainingStage> _trainingStageOptions;
        /// <summary>
        /// Editor that opened the preview; cancellation and the equipment view model both come from
        /// it, so it must be non-null before either command runs.
        /// </summary>
        private ITrainingEditor _parent;

        private RelayCommand _closeProtStrengthCommand;
        private RelayCommand _okProtStrengthCommand;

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
        /// <param name="protStrength">Protocol Strength definitions, used to draw the window.</param>
        public ProtocolStrengthPreviewVM(ITrainingEditor parent, ProtStrengthVM protStrength)
        {
            _parent = parent;

            // Step 1/4 : Training Stage
            _trainingStageOptions = InitialiseTrainingStageOptions();
            // The stage starts as Train; if the option list lacked Train this would be null, and
            // SelectedTrainingStageValue would still fall back to Train.
            _selectedTrainingStage =
                GetSelectedTrainingStage(TrainingStageOptions, TrainStage.TRAIN_POWER);

            // ProtocolStrength must be assigned before the detail is built, because ProtStrengthID
            // reads from it; the detail constructor already calls OnTotalQ2Updated while
            // ProtStrengthDetail is still null.
            ProtocolStrength = protStrength;

            // Step 2/4: Exercise Parameters
            ProtStrengthDetail = new ProtocolStrengthDetailVM(this,ProtStrengthID);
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
        /// Gets the Protocol Strength ID.
        /// </summary>
        public string ProtStrengthID
        {
            get { return ProtocolStrength.ProtStrengthID; }
        }

        /// <summary>
        /// Gets the Protocol Strength Title.
        /// </summary>
        public string ProtStrengthTitle
        {
            get { return ProtocolStrength.Title; }
        }

        /// <summary>
        /// Gets the Protocol Strength Name.
        /// </summary>
        public string ProtStrengthName
        {
            get { return ProtocolStrength.Name; }
        }

        /// <summary>
        /// Gets the Protocol Strength Goal.
        /// </summary>
        public string ProtStrengthGoal
        {
            // Prefixes the goal with the localised label, e.g. the goal text appears after the
            // label and a colon plus space.
            get { return Strings.Label_Goal + ": " + ProtocolStrength.Goal; }
        }

        /// <summary>
        /// Gets the protocol exercise details for Step 2/4
        /// </summary>
        public ProtocolStrengthDetailVM ProtStrengthDetail { get; set; }

        /// <summary>
        /// Gets the total Q2 converted into a more read friendly format.
        /// </summary>
        public string ProtStrengthTotal
        {
            get
            {
                // Null while the detail is still being constructed, so a total notification raised
                // from inside that constructor reads an empty string here.
                if (ProtStrengthDetail != null)
                {
                    return Strings.Quantity_Total + ": " + ProtStrengthDetail.TotalQ2String;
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

        private ProtStrengthVM ProtocolStrength { get; set; }

        #region functions

        /// <summary>
        /// This function is called by the Protocol Strength Detail View Model to make the windows
        /// title for total recalculate them selves.
        /// </summary>
        public void OnTotalQ2Updated()
        {
            // Only raises the property name; the text itself is rebuilt from ProtStrengthDetail on
            // the next read of ProtStrengthTotal.
            OnPropertyChanged("ProtStrengthTotal");
        }

        #endregion

        #region commands

        #region close window

        public ICommand CloseProtStrengthCommand
        {
            get
            {
                // Created on first access and reused, so the view binds to the same command
                // instance every time.
                if (_closeProtStrengthCommand == null)
                {
                    _closeProtStrengthCommand = new RelayCommand(
                        param => CloseProtStrength()
                    );
                }
                return _closeProtStrengthCommand;
            }
        }

        #endregion

        #region ok window

        public ICommand OkProtStrengthCommand
        {
            get
            {
                if (_okProtStrengthCommand == null)
                {
                    _okProtStrengthCommand = new RelayCommand(
                        param => OkProtStrength()
                    );
                }
                return _okProtStrengthCommand;
            }
        }

        #endregion

        /// <summary>
        /// Prematurely close the protocol strength preview window.
        /// </summary>
        public void CloseProtStrength()
        {
            // The preview takes no cleanup action of its own; closing is left entirely to the
            // parent.
            _parent.OnProtStrengthPreviewCancelled();
        }

        /// <summary>
        /// Prepare and opens the equipment and settings for the selected exercise.
        /// </summary>
        private void OkProtStrength()
        {
            // The parent's equipment view model is reset before it is sent, then passed as the
            // payload of the show message so the listener opens the equipment dialog on that same
            // instance.
            _parent.ProtStrengthEquip.ResetSelection();
            Messenger.NotifyColleagues("SHOW_DIALOG_PROT_STRENGTH_EQUIP", _parent.ProtStrengthEquip);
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
                    #region Set state to disposed

                    disposed = true;

                    #endregion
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
