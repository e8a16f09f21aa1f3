/*
 * Marks the result of one series of a done training (ResultSerieStrength, ResultSerieCardio);
 * readers cast it to the type that the exercise's series type gives.
 */
namespace LorraZo.Model
{
    public interface IResultSerie
    {
    }
}
