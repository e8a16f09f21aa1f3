/*
 * Carries the distance, duration and work recorded for one cardio result series.
 */
namespace LorraZo.Model
{
    public class ResultSerieCardio : IResultSerie
    {
        public int Distance { get; set; }
        public int Duration { get; set; }
        public int Work { get; set; }
    }
}
