/*
 * Favourite training with an ID, a name and a FixedOrder flag, filled item by item through
 * AddTrainingItem.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Interface of the template training used by client.
  /// </summary>
  public interface IFavTraining
  {
    int TrainingID { get; set; }
    string Name { get; set; }
    sbyte FixedOrder { get; set; }

    void AddTrainingItem(ITrainingItem item);
  }
}
