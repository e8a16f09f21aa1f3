/*
 * Physiotherapist record with just an ID and a name, enough to pick or show a physio.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Defines physiotherapist.
  /// </summary>
  public class Physio
  {
    #region Properties................................................
    public int PhysioID { get; set; }

    public string Name { get; set; }

    #endregion ....................................... Properties
  }
}
