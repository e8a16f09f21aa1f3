/*
 * Holds one system-wide setting as a name and a text value.
 */
namespace LorraZo.Model
{
    public partial class SystemSetting
    {
        public string Setting { get; set; }
        public string Value { get; set; }
    }
}
