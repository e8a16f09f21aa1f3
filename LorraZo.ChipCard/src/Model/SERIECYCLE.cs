/*
 * One cycle series record in card layout, eighteen bytes with Pack = 1: the targets from the PC,
 * then what the machine measured. bOefIx packs the exercise index (bits 0 to 6) and the Done flag
 * (bit 7). Torque is stored in units of five (see the converters). ConvertBytes swaps the 16-bit
 * fields.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SERIECYCLE : ICCRecord, ISeries
    {
        private byte bOefIx;            // 7 bits index, 1 bit Done
        public byte bSerieNr;           // 0 => 255
        public UInt16 usTargetLoad;     // 0 => 65535 (0 => 6553.5)
        public UInt16 usTargetDuration; // sec
        public byte bTorque;            // Nm / 5
        public UInt16 usPower;          // Watt
        public byte bHr;                // bpm
        public UInt16 usDuration;       // sec
        public UInt16 usWork;           // KJoule
        public UInt16 usDistance;       // Meter
        public byte bHrMeasure;         // sec
        public byte bLRC;

        public SERIECYCLE()
        {
        }

        public void ConvertBytes()
        {
            usTargetLoad = ByteArrayConversion.SwapBytes(usTargetLoad);
            usTargetDuration = ByteArrayConversion.SwapBytes(usTargetDuration);
            usPower = ByteArrayConversion.SwapBytes(usPower);
            usDuration = ByteArrayConversion.SwapBytes(usDuration);
            usWork = ByteArrayConversion.SwapBytes(usWork);
            usDistance = ByteArrayConversion.SwapBytes(usDistance);
        }

        /// <summary>
        /// 1+1+2+2+1+2+1+2+2+2+1+1 = 18 bytes.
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
                "usTargetLoad = " + usTargetLoad.ToString() + "\r\n" +
                "usTargetDuration = " + usTargetDuration.ToString() + "\r\n" +
                "bTorque = " + bTorque.ToString() + "\r\n" +
                "usPower = " + usPower.ToString() + "\r\n" +
                "bHr = " + bHr.ToString() + "\r\n" +
                "usDuration = " + usDuration.ToString() + "\r\n" +
                "usWork = " + usWork.ToString() + "\r\n" +
                "usDistance = " + usDistance.ToString() + "\r\n" +
                "bHrMeasure = " + bHrMeasure.ToString() + "\r\n" +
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
