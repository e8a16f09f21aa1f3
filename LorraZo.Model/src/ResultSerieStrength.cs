/*
 * Holds one strength series result: load, duration and repetitions.
 */
namespace LorraZo.Model
{
    public class ResultSerieStrength : IResultSerie
    {
        public int Load { get; set; }
        public int Duration { get; set; }
        public int Reps { get; set; }
    }
}
