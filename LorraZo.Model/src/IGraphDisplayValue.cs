/*
 * Tags a graph display value with the quantity it belongs to, so that target values can be matched
 * to the quantity being plotted.
 */
using LorraZo.Common;

namespace LorraZo.Model
{
  public interface IGraphDisplayValue
  {
    /// <summary>
    /// Quantity the displayvalue belongs to.
    /// For e.g. time vs speed (0-10m/s). We might require range 2-10 m/s. 
    /// So we include a display value set, showing target zones e.g. 6.5 / 5.5m/s
    /// </summary>
    Enums.QuantityID Quantity { get; set; }
  }
}
