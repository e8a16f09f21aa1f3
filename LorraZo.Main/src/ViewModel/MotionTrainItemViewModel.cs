/*
 * Holds the Motion-series settings of one training-program item: a maximum speed with its display
 * precision and unit, and an optional autospeed reaction profile. Each constructor first lets the
 * base class set up the common item, then fills these values from a saved favourite, from another
 * item or machine detail sheet, or from defaults for a protocol. Precision and unit come from the
 * machine's speed quantity in the database, and the two summary properties format the values for
 * display.
 */
using System;
using System.Text;
using System.Windows;

using LorraZo.Common.HelperFunctions;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.Business;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class MotionTrainItemViewModel: TrainItemViewModelBase
    {
        #region Init Members
        /// <summary>
        /// Uses patient 0 when no patient is given.
        /// </summary>
        public MotionTrainItemViewModel(IContainerTrainingItem parent, ITrainingItem favExercise)
            :this(parent, favExercise, 0)
        {
        }

        public MotionTrainItemViewModel(IContainerTrainingItem parent, ITrainingItem favExercise, int patientID)
            : base(parent, favExercise, patientID)
        {
            // If no speed quantity is stored, the precision stays 0 and the unit stays null.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                MachineQuantity qty = unitOfWork.MachineQuantities.GetByPrimaryKey(
                    (int)CardioMachineID.MOTION,
                    QuantityIDConversion.Convert(QuantityID.V_KMH));

                if (qty != null)
                {//there are no min values for QualaFenMaxSpeed...   
                    MaxSpeedPrec = qty.Prec;
                    MaxSpeedUnit = qty.quantity.Unit;
                }
            }
            // A favourite that is not a Motion item falls back to the defaults in the else branch.
            if (favExercise is IMotionTrainingItem)
            {
                MaxSpeed = (favExercise as IMotionTrainingItem).SpeedMax;

                // Any positive Autospeed value turns autospeed on and is cast to the enum; zero or
                // less turns it off and selects Default. Example: 3 gives on with
                // (QualaFenAutospeed)3, while 0 gives off with Default.
                int aSpeed = (favExercise as IMotionTrainingItem).Autospeed;
                AutospeedEnabled = aSpeed > 0 ? true : false;
                SelectedAutospeedValue = aSpeed > 0 ? (QualaFenAutospeed)aSpeed : QualaFenAutospeed.THREE;
            }
            else
            {
                // The default maximum speed is derived from PatientID, which the base constructor
                // received.
                MaxSpeed = TrainingFormula.GetDefaultQualaFenMaxSpeedForPatient(PatientID);

                AutospeedEnabled = false;
                SelectedAutospeedValue = QualaFenAutospeed.THREE;
            }
        }

        /// <summary>
        /// Copies speed and autospeed from an item of the same type. If item is another item type,
        /// the cast yields null and the values stay at their type defaults, not at the defaults
        /// used by the other constructors.
        /// </summary>
        public MotionTrainItemViewModel(TrainingConceptViewModelBase parent, int seqNr, TrainItemViewModelBase item)
            :base(parent, seqNr, item)
        {
            CopyItemValues(item as MotionTrainItemViewModel);
        }

        /// <summary>
        /// Uses the same copy rule for a Motion machine detail sheet.
        /// </summary>
        public MotionTrainItemViewModel(TrainingConceptViewModelBase parent, int seqNr, MachineDetailViewModelBase item)
            :base(parent, seqNr, item)
        {
            CopyItemValues(item as MotionMachineDetailViewModel);
        }

        //if protocol exercise protocols 'train_stage'
        //may be set to for example 'high_intensity_training'
        //seqNr is the is the sequence number of the horizontal exercise display
        public MotionTrainItemViewModel(TrainingConceptViewModelBase parent, int seqNr,
            ProtocolCardioDetailVM protocol, int exerID, TrainStage trainingStage, int patientID)
            : base(parent, seqNr, protocol, exerID, trainingStage, patientID)
        {
            // Protocol items read precision and unit the same way as the favourite constructor,
            // but always start with the patient's default maximum speed and autospeed off.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                MachineQuantity qty = unitOfWork.MachineQuantities.GetByPrimaryKey(
                    (int)CardioMachineID.MOTION,
                    QuantityIDConversion.Convert(QuantityID.V_KMH));

                if (qty != null)
                {//there are no min values for QualaFenMaxSpeed...
                    MaxSpeedPrec = qty.Prec;
                    MaxSpeedUnit = qty.quantity.Unit;
                }
            }
            MaxSpeed = TrainingFormula.GetDefaultQualaFenMaxSpeedForPatient(PatientID);

            AutospeedEnabled = false;
            SelectedAutospeedValue = QualaFenAutospeed.THREE;
        }

        private void CopyItemValues(MotionTrainItemViewModel item)
        {
            if (item == null)
                return;
            MaxSpeed = item.MaxSpeed;
            MaxSpeedPrec = item.MaxSpeedPrec;
            MaxSpeedUnit = item.MaxSpeedUnit;

            AutospeedEnabled = item.AutospeedEnabled;
            SelectedAutospeedValue = item.SelectedAutospeedValue;
        }

        private void CopyItemValues(MotionMachineDetailViewModel item)
        {
            if (item == null)
                return;
            MaxSpeed = item.MaxSpeed;
            MaxSpeedPrec = item.MaxSpeedPrec;
            MaxSpeedUnit = item.MaxSpeedUnit;

            AutospeedEnabled = item.AutospeedEnabled;
            SelectedAutospeedValue = item.SelectedAutospeedValue;
        }

        #endregion //Init Members

        #region Interface

        /// <summary>
        /// The setters are private, so these values change only through the constructors.
        /// </summary>
        public int MaxSpeed { get; private set; }
        public int MaxSpeedPrec { get; private set; }
        public string MaxSpeedUnit { get; private set; }
        /// <summary>
        /// Joins the formatted speed and its unit with a space.
        /// </summary>
        public string MaxSpeedSummary
        {
            get
            {
                return ConvertToDisplay.IntWithPrecisionToString(MaxSpeed, MaxSpeedPrec) + " " + MaxSpeedUnit;
            }
        }

        public bool AutospeedEnabled { get; private set; }
        public string AutospeedOptionsTitle
        {
            get
            {
                return Strings.Label_AutospeedReactionProfile;
            }
        }
        public QualaFenAutospeed SelectedAutospeedValue { get; private set; }
        /// <summary>
        /// Empty when autospeed is off; otherwise the profile name in quotes, then the maximum
        /// speed on a new line.
        /// </summary>
        public string AutospeedSummary
        {
            get
            {
                if (AutospeedEnabled)
                {
                    string retVal = AutospeedOptionsTitle + ": '" +
                            StringLibrary.GetAutospeedString(SelectedAutospeedValue) + "', " + Environment.NewLine +
                            Strings.Label_MaxSpeed + ": " + ConvertToDisplay.IntWithPrecisionToString(MaxSpeed, MaxSpeedPrec) + " " + MaxSpeedUnit;
                    return retVal;
                }
                return "";
            }
        }
        #endregion // Interface
    }
}
