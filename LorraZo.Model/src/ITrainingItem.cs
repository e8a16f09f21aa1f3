/*
 * A training item placed in a sequence with a pause and added series. Client adjustment and target
 * basis each appear twice, once as a raw sbyte and once as an enum.
 */
using LorraZo.Common;

namespace LorraZo.Model
{
  public interface ITrainingItem
  {
    int TrainingItemID { get; set; }
    int SeqNr { get; set; }
    int ExerciseID { get; set; }
    Enums.TrainStage TrainingStageIDEnum { get; set; }
    int Pause { get; set; }
    sbyte ClientCanAdjust { get; set; }
    Enums.TrainingClientAdjustment ClientCanAdjustEnum { get; set; }
    sbyte UseTestResult { get; set; }
    Enums.TrainingTargetBasis UseTestResultEnum { get; set; }
    void AddSeries(IFavSerie series);
  }
}
