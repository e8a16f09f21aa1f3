/*
 * Machine category row with its machines, plus static maps between TypeDevice and the stored
 * category ID.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class MachineCategory
    {
        public MachineCategory()
        {
            this.machines = new HashSet<Machine>();
        }
    
        public int MachineCategoryID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Machine> machines { get; set; }

        /// <summary>
        /// Maps STRENGTH to 1, CARDIO to 2 and FREE to 3; any other TypeDevice value returns 1.
        /// </summary>
        public static int Convert(TypeDevice input)
        {
            switch (input)
            {
                case TypeDevice.STRENGTH: { return 1; }
                case TypeDevice.CARDIO: { return 2; }
                case TypeDevice.FREE: { return 3; }
            };

            return 1;
        }
        /// <summary>
        /// Reverse map; an unknown ID such as 0 returns STRENGTH, the same fallback as the forward
        /// map.
        /// </summary>
        public static TypeDevice Convert(int input)
        {

            switch (input)
            {
                case 1: { return TypeDevice.STRENGTH; }
                case 2: { return TypeDevice.CARDIO; }
                case 3: { return TypeDevice.FREE; }
            };

            return TypeDevice.STRENGTH;
        }
    }
}
