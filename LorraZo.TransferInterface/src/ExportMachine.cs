/*
 * Holds the identity of one exercise machine for export: a numeric ID, a SeriesType, and a short
 * and a long name. All four can be set freely through properties, and ToString renders them as
 * labelled lines for logs.
 */
using System;
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Data used in export
    /// </summary>
    public class ExportMachine
    {
        #region Private Properties
        private int equipID;
        private SeriesType seriesType;
        private string equipShortName;        
        private string equipLongName;
        #endregion
        #region Public Properties
        public int EquipID { get { return equipID; } set { equipID = value; } }
        public SeriesType SeriesType { get { return seriesType; } set { seriesType = value; } }
        public string EquipShortName { get { return equipShortName; } set { equipShortName = value; } }
        public string EquipLongName { get { return equipLongName; } set { equipLongName = value; } }
        #endregion

        #region Constructor
        /// <summary>
        /// The defaults give ID zero, SeriesType.NONE and empty names, so a default machine has
        /// no null names. Nulls passed to the other constructor print as empty text.
        /// </summary>
        public ExportMachine()
        {
            equipID = 0;
            seriesType = SeriesType.NONE;
            equipShortName = String.Empty;
            equipLongName = String.Empty;
        }
        public ExportMachine(int equipID, SeriesType seriesType, string equipShortName, string equipLongName)
        {
            this.equipID = equipID;
            this.seriesType = seriesType;
            this.equipShortName = equipShortName;
            this.equipLongName = equipLongName;
        }
        #endregion

        public override string ToString()
        {
            String str;
            // Builds four CRLF-separated 'Label = value' lines with no trailing line break. The
            // labels are fixed text, not the property names, so EquipID is printed as MachineID.
            str = "MachineID" + " = " + equipID.ToString() + "\r\n" +
                  "SeriesType" + " = " + seriesType.ToString() + "\r\n" +
                  "MachineShortName" + " = " + equipShortName + "\r\n" +
                  "MachineLongtName" + " = " + equipLongName;
            return str;

        }
    }
}
