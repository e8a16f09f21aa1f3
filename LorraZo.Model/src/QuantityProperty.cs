/*
 * Describes the allowed range, step and Prec of a trained or tested quantity, starting out set for
 * TIME_S.
 */
using LorraZo.Common;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines the properties of any quantity that is trained/tested
  /// by client.
  /// </summary>
  public class QuantityProperty
  {
    public QuantityProperty()
    {
      QuantityID = Enums.QuantityID.TIME_S;
      // The defaults give the inclusive range 1 to 100 in steps of 1, which is 100 selectable
      // values.
      Min = 1;
      Max = 100;
      Step = 1;
      Prec = 0;
    }

    public Enums.QuantityID QuantityID { get; set; }
    /// <summary>
    /// Min/Max is inclusive.
    /// </summary>
    public int Min { get; set; }
    public int Max { get; set; }
    public int Step { get; set; }

    public int Prec { get; set; }
  }
}
