/*
 * Holds two integer quantity values and the precision of the first as a plain ISeriesViewModel.
 * Its auto-properties raise no change notifications, so bound views only see values set before
 * binding.
 */
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using System.Linq;

namespace LorraZo.Main.ViewModel
{
    // Used to fool the AddSerie view to behave a little differently.
    // Used for ProtDistance and ProtTime (different from Cardio and Strength)
    public class ProtocolSeriesViewModel : ViewModelBase, ISeriesViewModel 
    {
        public ProtocolSeriesViewModel(int q1Val, int q2Val, int q1Prec)
        {
            Quantity1Value = q1Val;
            Quantity2Value = q2Val;            
            Quantity1Prec = q1Prec;
        }

        public int Quantity1Value { get; set; }
        public int Quantity2Value { get; set; }
        public int Quantity1Prec { get; set; }
    }
}
