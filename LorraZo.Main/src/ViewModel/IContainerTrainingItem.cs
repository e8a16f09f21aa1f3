/*
 * Marks a view model that owns train item view models. Every TrainItemViewModelBase is built with
 * such an owner and hands it out again through its Parent property; delete and edit requests of an
 * item only reach owners that are a TrainingConceptViewModelBase, so the contract itself needs no
 * members.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for containers of training items (concepts, previews and stored trainings).
    /// </summary>
    public interface IContainerTrainingItem
    {
    }
}
