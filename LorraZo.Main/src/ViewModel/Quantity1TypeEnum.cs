/*
 * NON_HR is value zero, so unset fields hold the non-heart-rate type.
 */
namespace LorraZo.Main.ViewModel
{
    public enum Quantity1TypeEnum { NON_HR, HR_ABSOLUTE, HR_RELATIVE };
}
