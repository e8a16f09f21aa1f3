/*
 * Holds a localized machine name keyed by MachineID.
 */
namespace LorraZo.Model
{
    public class zh_Machine : ILangMachine
    {
        public int MachineID { get; set; }
        public string Name { get; set; }
    }
}
