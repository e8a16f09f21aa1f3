/*
 * English name of a machine, keyed by MachineID.
 */
namespace LorraZo.Model
{
    public class en_Machine : ILangMachine
    {
        public int MachineID { get; set; }
        public string Name { get; set; }
    }
}
