/*
 * One series in a favourite cardio training item. FavTrainingItemID and SeqNr together form the
 * key, so sequence numbers only need to be unique within one item, and fav_trainingitems points
 * back to that item.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Favorite cardio series.
  /// Implements <see cref="IFavSerie"/> abstraction.
  /// </summary>
  public class FavCardioSerie : IFavSerie
  {
    public int FavTrainingItemID { get; set; }        // PK
    public int SeqNr { get; set; }                    // PK
    // specific
    public int Target1 { get; set; }                  // depends on machine exercise
    public int Target2 { get; set; }                  // depends on machine exercise

    public virtual FavTrainingItem fav_trainingitems { get; set; }
  }
}
