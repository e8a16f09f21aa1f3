/*
 * Holds one named version value, with the name and value both stored as strings.
 */
namespace LorraZo.Model
{
    public class VersionData
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
