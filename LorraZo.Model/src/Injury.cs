/*
 * Holds an injury's ID and its name.
 */
namespace LorraZo.Model
{
    public class Injury
    {
        public int InjuryID { get; set; }
        public string Name { get; set; }
    }
}
