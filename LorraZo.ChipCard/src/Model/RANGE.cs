/*
 * Maps one value range record for an exercise in packed card layout, 2+2+2+2+1 = 9 bytes.
 * ConvertBytes converts the exercise id and the bounds between card and in-memory order. sMin,
 * sMax and sStep are signed, so negative bounds can be stored.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;


namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RANGE : ICCRecord
    {
		public ushort usExerId;
		public short sMin;
		public short sMax;
		public short sStep;
		public byte bLRC;

        /// <summary>
        /// Every field except bLRC is 16 bits wide, so all four are converted. The signed fields
        /// use the short overload, so their sign is kept.
        /// </summary>
        public void ConvertBytes()
        {
            usExerId = ByteArrayConversion.SwapBytes(usExerId);
            sMin = ByteArrayConversion.SwapBytes(sMin);
            sMax = ByteArrayConversion.SwapBytes(sMax);
            sStep = ByteArrayConversion.SwapBytes(sStep);
        }

        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_RANGE; }
        }

        public override string ToString()
        {
            string s =
                "usExerId = " + usExerId.ToString() + "\r\n" +
                "sMin = " + sMin.ToString() + "\r\n" +
                "sMax = " + sMax.ToString() + "\r\n" +
                "sStep = " + sStep.ToString() + "\r\n" +
                "bLRC = " + bLRC.ToString();

            return s;
        }
    }
}
