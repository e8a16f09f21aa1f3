/*
 * Holds the list of ExportMachine definitions for export and prints each of them under a numbered
 * header. The list is either created empty or taken from the caller.
 */
using System;  
using System.Collections.Generic;  
using System.Linq;  
using System.Text;  
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    public class ExportMachineDefList : IExportData
    {
        private List<ExportMachine> machines;

        #region Fields

        public List<ExportMachine> Machines
        {
            get {return this.machines; }
        }

        #endregion

        public ExportMachineDefList()
        {
            this.machines = new List<ExportMachine>();
        }

        /// <summary>
        /// Stores the given list reference without copying, so later changes by the caller show
        /// through Machines. Null is accepted.
        /// </summary>
        public ExportMachineDefList(List<ExportMachine> machines)
        {
            this.machines = machines;
        }

        #region Object

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // A null list gives an empty string. Otherwise the heading comes first, then each
            // machine's own ToString text, separated by blank lines.
            if (this.machines != null)
            {
                sb.AppendLine("Export MachineDefList data");
                sb.AppendLine("============================");

                for (int i = 0; i < this.machines.Count; i++)
                {
                    ExportMachine e = this.machines[i];

                    sb.AppendLine("ExportMachine[" + i + "]");
                    sb.AppendLine("-----------------");
                    sb.Append(e.ToString());

                    sb.AppendLine();
                    sb.AppendLine();
                }
            }

            return sb.ToString();

        }

        #endregion
    }
}
