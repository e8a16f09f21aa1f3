/*
 * Physical-test sheets; Default is zero, the value of unset fields.
 */
namespace LorraZo.Main.ViewModel
{
    public enum PhysicalTestSheetType
    {
        Default,
        CreateOptions,
        EquipStrength,
        EquipCardio,
        Fav,
        Quickstart,
        Extratest,
    }
}
