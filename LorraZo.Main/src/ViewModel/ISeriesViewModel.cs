/*
 * Contract for a series entry with two settable integer quantity values and the precision of the
 * first one.
 */
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Interface for the series
    /// </summary>
    public interface ISeriesViewModel
    {
        int Quantity1Value {get;set;}
        int Quantity2Value  {get;set;}
        int Quantity1Prec  {get;}

    }
}
