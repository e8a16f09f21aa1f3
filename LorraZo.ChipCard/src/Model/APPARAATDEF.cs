/*
 * One machine-definition record laid out for the card: a two-byte ID, the table type, a 4-byte
 * short name, a 32-byte long name, then bLRC. The names are held in fixed-size byte arrays that
 * must match their SizeConst for marshalling, and the properties convert them to and from strings.
 */
using System;
using System.Runtime.InteropServices;

using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class APPARAATDEF : ICCRecord
    {
        private const int ASCIINAME_SIZE = 4;
        private const int LONGNAME_SIZE = 32;

        public ushort usID;
        public CCTableType bTableType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ASCIINAME_SIZE)]
        private byte[] abName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LONGNAME_SIZE)]
        private byte[] abLongName;
        public byte bLRC;

        public string ShortName
        {
            get { return ByteArrayConversion.ByteArrayToString(abName); }
            set { abName = ByteArrayConversion.StringToFixedLengthByteArray(value, ASCIINAME_SIZE); }
        }

        public string LongName
        {
            get { return ByteArrayConversion.ByteArrayToString(abLongName); }
            set
            {
                // A fresh 32-byte buffer is allocated before copying, so the array always matches
                // SizeConst whatever the string's length.
                abLongName = new byte[LONGNAME_SIZE];
                ByteArrayConversion.StringToNullTerminatedByteArray(value, abLongName);
            }
        }

        public void ConvertBytes()
        {
            // usID is the only multi-byte field; calling this twice restores its original byte
            // order.
            usID = ByteArrayConversion.SwapBytes(usID);
        }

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
                + "\r\nShortName = " + ShortName.ToString()
                + "\r\nLongName = " + LongName.ToString()
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }
    }
}
