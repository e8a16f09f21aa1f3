/*
 * The client's name as the machines show it, seventeen bytes with Pack = 1: 16 ASCII characters
 * (cut, or padded with zeros) and the LRC byte. ClientName converts the fixed-size byte array to
 * and from a string. ConvertBytes has nothing to swap.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class KLANTINFO2 : ICCRecord
    {
        private const int CLIENTNAME_SIZE = 16;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CLIENTNAME_SIZE)]
        private byte[] abName;
        public byte bLRC;

        public KLANTINFO2()
        {
            abName = new byte[CLIENTNAME_SIZE];
        }

        public string ClientName
        {
            get { return ByteArrayConversion.ByteArrayToString(abName); }
            set { abName = ByteArrayConversion.StringToFixedLengthByteArray(value, CLIENTNAME_SIZE); }
        }

        public void ConvertBytes()
        {
            return;
        }

        /// <summary>
        /// 16+1 = 17 bytes.
        /// </summary>
        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_KLANT; }
        }

        public override string ToString()
        {
            string text = "ClientName = " + ClientName
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }
    }
}
