namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for machine detail containers, exposing a single MachineDetailCloseOption
    /// operation.
    /// </summary>
    public interface IContainerMachineDetail
    {
        void MachineDetailCloseOption();
    }
}
