/*
 * Holds an exercise ID and a signed 16-bit value, followed by an LRC byte, five bytes in all with
 * Pack = 1. ConvertBytes passes both 16-bit fields through ByteArrayConversion.SwapBytes.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.ChipCard.Helpers;
using LorraZo.Common;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct VALUES : ICCRecord
    {
        public UInt16 usExerId;   // 0 => 65534
        /// <summary>
        /// Signed, so swapping must keep the Int16 type to preserve negative values.
        /// </summary>
        public Int16 sVal;         // -32768 => +32767 Load units
        public byte bLRC;

        public void ConvertBytes()
        {
            this.usExerId = ByteArrayConversion.SwapBytes(this.usExerId);
            this.sVal = ByteArrayConversion.SwapBytes(this.sVal);
        }

        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_RANGE; }
        }

    }
}
