namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for a training item result detail that exposes only the item's name.
    /// </summary>
    public interface IResultTrainingItemDetail
    {
        string ResultTrainingItemName { get; }

    }
}
