/*
 * Pairs a ProtID with a ProtGroup, both stored as text.
 */
namespace LorraZo.Model
{
    public class ProtCardio
    {
        public string ProtID { get; set; }
        public string ProtGroup { get; set; }
    }
}
