/*
 * German name of a machine, keyed by MachineID.
 */
namespace LorraZo.Model
{
    public class de_Machine : ILangMachine
    {
        public int MachineID { get; set; }
        public string Name { get; set; }
    }
}
