/*
 * One machine record of the APPARAAT2 table, eight bytes with Pack = 1: the machine ID, the series
 * table the machine uses (bTableType), its 4-character short name and the LRC byte. EXERCISE2.bAppIx
 * is the position of an exercise's machine in this table. The name is held in a fixed-size byte
 * array that must match its SizeConst for marshalling; ShortName converts it to and from a string.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class APPARAAT2 : ICCRecord
    {
        private const int ASCIINAME_SIZE = 4;

        public ushort usID;
        public CCTableType bTableType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ASCIINAME_SIZE)]
        private byte[] abName;
        public byte bLRC;

        public APPARAAT2()
        {
            abName = new byte[ASCIINAME_SIZE];
        }

        public string ShortName
        {
            get { return ByteArrayConversion.ByteArrayToString(abName); }
            set { abName = ByteArrayConversion.StringToFixedLengthByteArray(value, ASCIINAME_SIZE); }
        }

        public void ConvertBytes()
        {
            usID = ByteArrayConversion.SwapBytes(usID);
        }

        /// <summary>
        /// 2+1+4+1 = 8 bytes.
        /// </summary>
        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_APPARAAT; }
        }

        public override string ToString()
        {
            string text = "usID = " + usID.ToString()
                + "\r\nbTableType = " + bTableType.ToString()
                + "\r\nShortName = " + ShortName
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }
    }
}
