namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for containers of test results that report whether those results may be edited.
    /// </summary>
    public interface IContainerTestResult
    {
        bool IsResultsEditable { get; }
        
    }
}
