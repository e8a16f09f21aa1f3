/*
 * Holds one user setting as a name and a value, both stored as text.
 */
namespace LorraZo.Model
{
    public partial class UserSetting
    {
        public string Setting { get; set; }
        public string Value { get; set; }
    }
}
