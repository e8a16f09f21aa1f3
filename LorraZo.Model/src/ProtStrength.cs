/*
 * Names a strength protocol ID and the group it belongs to.
 */
namespace LorraZo.Model
{
    public class ProtStrength
    {
        public string ProtID { get; set; }
        public string ProtGroup { get; set; }
    }
}
