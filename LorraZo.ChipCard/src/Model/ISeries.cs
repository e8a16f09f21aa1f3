/*
 * Shared by the series records (SERIE, SERIECYCLE, SERIECARDIO, SERIEMILL, SERIEMOTION): each
 * carries the zero-based index of the exercise it belongs to in the low seven bits of its first
 * byte, which is how CCToExportConverter joins series to their EXERCISE2 record.
 */
namespace LorraZo.ChipCard.Model
{
    /// <summary>
    /// A series record linked to an exercise by the exercise's position on the card.
    /// </summary>
    public interface ISeries
    {
        /// <summary>
        /// Zero-based exercise index, 0 to 127.
        /// </summary>
        int ExerciseIndex { get; set; }
    }
}
