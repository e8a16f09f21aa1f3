/*
 * Describes one exercise record laid out byte for byte on the card. With Pack = 1 it takes nine
 * bytes: three single bytes, the two-byte usExerId, then four more single bytes. Three of those
 * bytes are bit fields packed by the properties below, so callers set flags and small numbers
 * through properties while the raw bytes stay private. ConvertBytes swaps usExerId, the only
 * multi-byte field, and a second call restores the original order.
 */
using System;
using System.Runtime.InteropServices;

using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class EXERCISE2 : ICCRecord
    {
        /// <summary>
        /// Bit 7 is Done and bits 0 to 6 are ExerciseIndex: raw 0x85 reads as index 5, done.
        /// </summary>
        private byte bOefIx;
        public byte bAppIx;
        public byte bLastBehanNr;
        public ushort usExerId;
        public byte bPause;
        /// <summary>
        /// Bits 0 to 3 hold NumSeries, bit 4 ExerciseOnTime, bit 5 Modify, and bits 6 and 7
        /// ExerType.
        /// </summary>
        private byte bNumSeries;
        /// <summary>
        /// Bits 0 and 1 hold ProgType, bit 2 BlankLoad, bits 4 and 5 Precision, bit 6 TopDetect and
        /// bit 7 Started; no property uses bit 3.
        /// </summary>
        private byte bVar;
        public byte bLRC;

        public void ConvertBytes()
        {
            usExerId = ByteArrayConversion.SwapBytes(usExerId);
        }

        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_EXERCISE; }
        }

        public override string ToString()
        {
            string text = "ExerciseIndex = " + ExerciseIndex.ToString()
                + "\r\nDone = " + Done.ToString()
                + "\r\nProgType = " + ProgType.ToString()
                + "\r\nBlankLoad = " + BlankLoad.ToString()
                + "\r\nPrecision = " + Precision.ToString()
                + "\r\nTopDetect = " + TopDetect.ToString()
                + "\r\nStarted = " + Started.ToString()
                + "\r\nbAppIx = " + bAppIx.ToString()
                + "\r\nbLastBehanNr = " + bLastBehanNr.ToString()
                + "\r\nusExerId = " + usExerId.ToString()
                + "\r\nbPause = " + bPause.ToString()
                + "\r\nNumSeries = " + NumSeries.ToString()
                + "\r\nExerType = " + ExerType.ToString()
                + "\r\nExerciseOnTime = " + ExerciseOnTime.ToString()
                + "\r\nModify = " + Modify.ToString()
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }

        public int ExerciseIndex
        {
            get { return 0x7F & bOefIx; }
            set { bOefIx = BitSetters.SetBits((byte)0x7F, bOefIx, (byte)value); }
        }

        public bool Done
        {
            get { return Convert.ToBoolean(0x80 & bOefIx); }
            set { bOefIx = BitSetters.SetBit((byte)0x80, bOefIx, value); }
        }

        public CCProgressionType ProgType
        {
            get { return (CCProgressionType)(0x03 & bVar); }
            set { bVar = BitSetters.SetBits((byte)0x03, bVar, (byte)value); }
        }

        public bool BlankLoad
        {
            get { return Convert.ToBoolean(0x04 & bVar); }
            set { bVar = BitSetters.SetBit((byte)0x04, bVar, value); }
        }

        public CCExercisePrecision Precision
        {
            // The masked bits are returned without shifting, so Precision reads as 0x00, 0x10,
            // 0x20 or 0x30 cast to the enum.
            get { return (CCExercisePrecision)(0x30 & bVar); }
            set { bVar = BitSetters.SetBits((byte)0x30, bVar, (byte)value); }
        }

        public bool TopDetect
        {
            get { return Convert.ToBoolean(0x40 & bVar); }
            set { bVar = BitSetters.SetBit((byte)0x40, bVar, value); }
        }

        public bool Started
        {
            get { return Convert.ToBoolean(0x80 & bVar); }
            set { bVar = BitSetters.SetBit((byte)0x80, bVar, value); }
        }

        public int NumSeries
        {
            get { return 0x0F & bNumSeries; }
            set { bNumSeries = BitSetters.SetBits((byte)0x0F, bNumSeries, (byte)value); }
        }

        public CCExerciseType ExerType
        {
            // ExerType is likewise read without shifting, as 0x00, 0x40, 0x80 or 0xC0 cast to the
            // enum.
            get { return (CCExerciseType)(0xC0 & bNumSeries); }
            set { bNumSeries = BitSetters.SetBits((byte)0xC0, bNumSeries, (byte)value); }
        }

        public bool ExerciseOnTime
        {
            get { return Convert.ToBoolean(0x10 & bNumSeries); }
            set { bNumSeries = BitSetters.SetBit((byte)0x10, bNumSeries, value); }
        }

        public bool Modify
        {
            get { return Convert.ToBoolean(0x20 & bNumSeries); }
            set { bNumSeries = BitSetters.SetBit((byte)0x20, bNumSeries, value); }
        }
    }
}
