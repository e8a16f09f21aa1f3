/*
 * Lightweight machine summary with name, short name, icon and the IDs of its exercises.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class MachineDetail
    {
        public int MachineID { get; set; }
        public String Name { get; set; }
        public String ShortName { get; set; }
        public String Icon { get; set; }
        public IEnumerable<int> ExerIDs { get; set; }
    }
}
