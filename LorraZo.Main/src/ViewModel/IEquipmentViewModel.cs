namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for view models that are told when the selection of an equipment item changes.
    /// </summary>
    public interface IEquipmentViewModel
    {
        void OnEquipmentItemSelectionChanged(DisplayItemSelectableViewModel item);
    }
}
