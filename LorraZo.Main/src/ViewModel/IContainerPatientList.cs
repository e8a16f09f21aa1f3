namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for a container that reacts when a patient in its list is double-clicked.
    /// </summary>
    public interface IContainerPatientList
    {
        void OnPatientDoubleClick();
    }
}
