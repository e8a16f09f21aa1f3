/*
 * Marks a training item that is not (yet) part of a training written to a card: concept,
 * favourite and quickstart items, as opposed to IActiveTrainingItem.
 */
namespace LorraZo.Model
{
    public interface INonActiveTrainingItem
    {
    }
}
