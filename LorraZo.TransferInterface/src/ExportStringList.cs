/*
 * Collects two lists of display texts for export: ExportStringDynamic entries keyed by
 * EndynStringID, and ExportStringMill entries keyed by MillStringID. Entries are appended with
 * AddStringDynamic and AddStringMill, and the getters return the live lists. ToString prints all
 * dynamic entries, then a blank line, then all mill entries, each numbered by its position.
 */
using System;  
using System.Collections.Generic;  
using System.Linq;  
using System.Text;  

namespace LorraZo.TransferInterface
{
    public class ExportStringList : IExportData
    {
        private List<ExportStringDynamic> stringDynamic;
        private List<ExportStringMill> stringMill;

        /// <summary>
        /// Both lists always exist after construction, because the only assignments to them are
        /// here and in the Add methods.
        /// </summary>
        public ExportStringList()
        {
            this.stringDynamic = new List<ExportStringDynamic>();
            this.stringMill = new List<ExportStringMill>();
        }


        #region Methods

        /// <summary>
        /// Appends at the end without checking for null entries or for an ID already present, so
        /// the same ID can appear more than once. AddStringMill below behaves the same way for the
        /// other list.
        /// </summary>
        public void AddStringDynamic(ExportStringDynamic stringData)
        {
            if (stringDynamic == null)
            {
                stringDynamic = new List<ExportStringDynamic>();
            }

            stringDynamic.Add(stringData);
        }

        public void AddStringMill(ExportStringMill stringData)
        {
            if (stringMill == null)
            {
                stringMill = new List<ExportStringMill>();
            }

            stringMill.Add(stringData);
        }

        #endregion

        #region Fields

        /// <summary>
        /// There is no setter, but the getter returns the stored list, so callers can add or remove
        /// entries through it.
        /// </summary>
        public List<ExportStringDynamic> StringDynamic
        {
            get { return this.stringDynamic; }
        }

        public List<ExportStringMill> StringMill
        {
            get { return this.stringMill; }
        }

        #endregion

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

            sb.AppendLine("Export StringList data");
            sb.AppendLine("=======================");

            // Each entry gets a numbered header, a dashed line and its two-line text, then two
            // line breaks, leaving one blank line between entries.
            for (int i = 0; i < this.stringDynamic.Count; i++)
            {
                ExportStringDynamic s = this.stringDynamic[i];

                sb.AppendLine("ExportStringDynamic[" + i + "]");
                sb.AppendLine("------------------------------");
                sb.Append(s.ToString());

                sb.AppendLine();
                sb.AppendLine();
            }

            sb.AppendLine();

            for (int i = 0; i < this.stringMill.Count; i++)
            {
                ExportStringMill s = this.stringMill[i];

                sb.AppendLine("ExportStringMill[" + i + "]");
                sb.AppendLine("------------------------------");
                sb.Append(s.ToString());

                sb.AppendLine();
                sb.AppendLine();
            }

            return sb.ToString();

        }

        #endregion
    }
}
