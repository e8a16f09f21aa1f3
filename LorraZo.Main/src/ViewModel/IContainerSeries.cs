namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for a series container: whether quantity 1 is relative, the selected pause, and the
    /// quantity 2 total as text.
    /// </summary>
    public interface IContainerSeries
    {
        bool IsRelativeQ1 { get; }
        int SelectedPause { get; }
        string TotalQ2String { get; }

    }

}
