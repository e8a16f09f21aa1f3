/*
 * One five-byte client-info record (with Pack = 1: byte, byte, a two-byte field, byte).
 * ConvertBytes swaps its only multi-byte field. The converter fills bLength from the patient's
 * height and zeroes both dummy fields.
 */
using System;
using System.Runtime.InteropServices;

using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class KLANTINFO : ICCRecord
    {
        public byte bLength;
        public byte bDummy1;
        public ushort usDummy2;
        public byte bLRC;

        public void ConvertBytes()
        {
            usDummy2 = ByteArrayConversion.SwapBytes(usDummy2);
        }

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
            string text = "bLength = " + bLength.ToString()
                + "\r\nbDummy1 = " + bDummy1.ToString()
                + "\r\nusDummy2 = " + usDummy2.ToString()
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }
    }
}
