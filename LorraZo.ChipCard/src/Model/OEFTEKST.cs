/*
 * The display text of one exercise, seven bytes with Pack = 1: the exercise ID, a 4-character
 * short name and the LRC byte. CCToExportConverter finds it by usExerId. ShortName converts the
 * fixed-size byte array to and from a string.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class OEFTEKST : ICCRecord
    {
        private const int ASCIINAME_SIZE = 4;

        public ushort usExerId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ASCIINAME_SIZE)]
        private byte[] abName;
        public byte bLRC;

        public OEFTEKST()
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
            usExerId = ByteArrayConversion.SwapBytes(usExerId);
        }

        /// <summary>
        /// 2+4+1 = 7 bytes.
        /// </summary>
        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_OEFTEKST; }
        }

        public override string ToString()
        {
            string text = "usExerId = " + usExerId.ToString()
                + "\r\nShortName = " + ShortName
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }
    }
}
