/*
 * One text for the mill's 16-character display, eighteen bytes with Pack = 1: the string ID, 16
 * ASCII characters (cut, or padded with zeros) and the LRC byte. StringText converts the
 * fixed-size byte array to and from a string. ConvertBytes has nothing to swap.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class MILL_STRING : ICCRecord
    {
        private const int MILLSTRING_SIZE = 16;

        public CCMillStringID bStringID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MILLSTRING_SIZE)]
        private byte[] abString;
        public byte bLRC;

        public MILL_STRING()
        {
            abString = new byte[MILLSTRING_SIZE];
        }

        public string StringText
        {
            get { return ByteArrayConversion.ByteArrayToString(abString); }
            set { abString = ByteArrayConversion.StringToFixedLengthByteArray(value, MILLSTRING_SIZE); }
        }

        public void ConvertBytes()
        {
            return;
        }

        /// <summary>
        /// 1+16+1 = 18 bytes.
        /// </summary>
        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_ENDYN_STRING; }
        }

        public override string ToString()
        {
            string text = "bStringID = " + bStringID.ToString()
                + "\r\nStringText = " + StringText
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }
    }
}
