/*
 * Holds a machine's name in one language, keyed by MachineID.
 */
namespace LorraZo.Model
{
    public partial class ru_Machine : ILangMachine
    {
        public int MachineID { get; set; }
        public string Name { get; set; }
    }
}
