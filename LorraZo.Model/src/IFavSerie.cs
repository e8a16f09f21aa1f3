/*
 * One numbered series with two targets, as implemented by FavCardioSerie.
 */
namespace LorraZo.Model
{
  public interface IFavSerie
  {
    int SeqNr { get; set; }
    int Target1 { get; set; }
    int Target2 { get; set; }
  }
}
