/*
 * A quick-start training item that fits the training item interfaces while storing only its code,
 * name, exercise, pause and test-result flag. Members the interfaces need but the item does not
 * store are fixed: SeqNr is 0, the stage is TRAIN_POWER and client adjustment is UNLIMITED, and
 * their setters discard the value. Series go straight into the four typed quick-start collections,
 * because AddSeries does nothing.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class QuickstartTrainItem : ITrainingItem, INonActiveTrainingItem
    {
        /// <summary>
        /// TrainingItemID is another name for QuickstartID; setting either changes both.
        /// </summary>
        public int TrainingItemID
        {
            get { return QuickstartID; }
            set { QuickstartID = value; }
        }
        /// <summary>
        /// Reads and writes the sbyte UseTestResult through TrainingTargetBasis.Convert, so the
        /// enum view and the stored flag always agree.
        /// </summary>
        public Enums.TrainingTargetBasis UseTestResultEnum
        {
            get { return TrainingTargetBasis.Convert(UseTestResult); }
            set { UseTestResult = TrainingTargetBasis.Convert(value); }
        }
        public int SeqNr
        {
            get { return 0; }
            set {  }
        }
        public Enums.TrainStage TrainingStageIDEnum
        {
            get { return LorraZo.Model.Enums.TrainStage.TRAIN_POWER; }
            set {  }
        }
        public Enums.TrainingClientAdjustment ClientCanAdjustEnum
        {
            get { return Enums.TrainingClientAdjustment.UNLIMITED; }
            set {  }
        }
        /// <summary>
        /// Derived from the fixed ClientCanAdjustEnum, so it always reports the converted UNLIMITED
        /// value.
        /// </summary>
        public sbyte ClientCanAdjust
        {
            get { return TrainingClientAdjustment.Convert(ClientCanAdjustEnum); }
            set {  }
        }
        public void AddSeries(IFavSerie series) { }

        public QuickstartTrainItem()
        {
            this.quickstart_cardioserieses = new HashSet<QuickstartCardioSerie>();
            this.quickstart_millserieses = new HashSet<QuickstartMillSerie>();
            this.quickstart_motionserieses = new HashSet<QuickstartMotionSerie>();
            this.quickstart_strengthserieses = new HashSet<QuickstartStrengthSerie>();
        }
        public int QuickstartID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int ExerciseID { get; set; }
        public int Pause { get; set; }
        public sbyte UseTestResult { get; set; }
        public virtual ICollection<QuickstartCardioSerie> quickstart_cardioserieses { get; set; }
        public virtual ICollection<QuickstartMillSerie> quickstart_millserieses { get; set; }
        public virtual ICollection<QuickstartMotionSerie> quickstart_motionserieses { get; set; }
        public virtual ICollection<QuickstartStrengthSerie> quickstart_strengthserieses { get; set; }
    }
}
