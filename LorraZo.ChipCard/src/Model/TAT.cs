/*
 * One entry of the table directory (TAT) that follows the card header: which table, where it
 * starts on the card (usSOT, start of table), how many records it has and how long each record
 * is, then the LRC byte; eight bytes with Pack = 1. ChipcardModule reads each table from usSOT
 * with usNumRecords records of the size of its record type.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class TAT : ICCRecord
    {
        public CCTableType bTableType;
        public UInt16 usSOT;            // card offset of the first record
        public UInt16 usNumRecords;
        public UInt16 usRecordSize;     // bytes per record, LRC included
        public byte bLRC;

        public TAT()
        {
        }

        public void ConvertBytes()
        {
            usSOT = ByteArrayConversion.SwapBytes(usSOT);
            usNumRecords = ByteArrayConversion.SwapBytes(usNumRecords);
            usRecordSize = ByteArrayConversion.SwapBytes(usRecordSize);
        }

        /// <summary>
        /// 1+2+2+2+1 = 8 bytes.
        /// </summary>
        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_TAT; }
        }

        public override string ToString()
        {
            string text = "bTableType = " + bTableType.ToString()
                + "\r\nusSOT = " + usSOT.ToString()
                + "\r\nusNumRecords = " + usNumRecords.ToString()
                + "\r\nusRecordSize = " + usRecordSize.ToString()
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }
    }
}
