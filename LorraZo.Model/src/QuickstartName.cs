/*
 * Plain record linking a quickstart ID to its display name and the exercise it refers to.
 */
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Model
{
    /// <summary>
    /// Quickstart knows ExerciseID and Name
    /// </summary>
    public class QuickstartName
    {
        public int QuickstartID { get; set; }
        public string Name { get; set; }
        public int ExerciseID { get; set; }
    }

}
