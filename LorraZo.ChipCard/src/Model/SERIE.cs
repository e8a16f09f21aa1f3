/*
 * One strength series record in card layout, twelve bytes with Pack = 1. bOefIx packs the exercise
 * index (bits 0 to 6) and the Done flag (bit 7), read and written through ExerciseIndex and Done.
 * The targets come from the PC; bRepsDone, usDurationDone and usLastLoad are filled in by the
 * machine. ConvertBytes swaps the 16-bit fields.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SERIE : ICCRecord, ISeries
    {
        private byte bOefIx;            // 7 bits index, 1 bit Done
        public byte bSerieNr;           // 0 => 255
        public UInt16 usTargetReps;
        public UInt16 usTargetLoad;     // 0 => 65535 (0 => 6553.5)
        public byte bRepsDone;
        public UInt16 usDurationDone;   // sec
        public UInt16 usLastLoad;       // 0 => 65535 (0 => 6553.5)
        public byte bLRC;

        public SERIE()
        {
        }

        public void ConvertBytes()
        {
            usTargetReps = ByteArrayConversion.SwapBytes(usTargetReps);
            usTargetLoad = ByteArrayConversion.SwapBytes(usTargetLoad);
            usDurationDone = ByteArrayConversion.SwapBytes(usDurationDone);
            usLastLoad = ByteArrayConversion.SwapBytes(usLastLoad);
        }

        /// <summary>
        /// 1+1+2+2+1+2+2+1 = 12 bytes.
        /// </summary>
        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_SERIE; }
        }

        public override string ToString()
        {
            string s =
                "ExerciseIndex = " + ExerciseIndex.ToString() + "\r\n" +
                "Done = " + Done.ToString() + "\r\n" +
                "bSerieNr = " + bSerieNr.ToString() + "\r\n" +
                "usTargetReps = " + usTargetReps.ToString() + "\r\n" +
                "usTargetLoad = " + usTargetLoad.ToString() + "\r\n" +
                "bRepsDone = " + bRepsDone.ToString() + "\r\n" +
                "usDurationDone = " + usDurationDone.ToString() + "\r\n" +
                "usLastLoad = " + usLastLoad.ToString() + "\r\n" +
                "bLRC = " + bLRC.ToString();

            return s;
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
    }
}
