/*
 * Same members as IFavSerie: a sequence number and two targets.
 */
namespace LorraZo.Model
{
  public interface ISerie
  {
    int SeqNr { get; set; }
    int Target1 { get; set; }
    int Target2 { get; set; }
  }
}
