/*
 * Machine record with its category and three related sets: quantities, exercises and cardio tests.
 * The category is held both as CategoryID and as the machine_category navigation.
 */
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class Machine
    {
        /// <summary>
        /// Starts every collection empty rather than null, so callers can add to them at once.
        /// </summary>
        public Machine()
        {
            this.machine_quantities = new HashSet<MachineQuantity>();
            this.exercises = new HashSet<Exercise>();
            this.cardiotests = new HashSet<CardioTest>();
        }
    
        public int MachineID { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int CategoryID { get; set; }
        public string Series { get; set; }
        public string Icon { get; set; }
        public sbyte InGym { get; set; }
        public virtual MachineCategory machine_category { get; set; }
        public virtual ICollection<MachineQuantity> machine_quantities { get; set; }
        public virtual ICollection<Exercise> exercises { get; set; }
        public virtual ICollection<CardioTest> cardiotests { get; set; }
    }
}
