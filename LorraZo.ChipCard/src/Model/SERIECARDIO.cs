/*
 * Maps one cardio series record onto the card's bytes, one field per value in declaration order
 * with no padding. ConvertBytes passes the UInt16 fields it lists through
 * ByteArrayConversion.SwapBytes. ExerciseIndex and Done unpack the two parts of the first byte.
 * ToString prints the unpacked values together with the raw fields.
 */
using LorraZo.ChipCard.Helpers;
using LorraZo.Common;
using LorraZo.Common.ByteManipulation;
using System;
using System.Runtime.InteropServices;


namespace LorraZo.ChipCard.Model
{
    /// <summary>
    /// Sequential layout with Pack = 1 makes declaration order the byte layout, so reordering a
    /// field or changing its type shifts every field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public class SERIECARDIO : ICCRecord, ISeries
    {
        /// <summary>
        /// Packs two values. The low seven bits hold the exercise index (0 to 127) and the top bit
        /// holds the done flag; read them through ExerciseIndex and Done.
        /// </summary>
        private byte bOefIx; // 0 = active, 1 => 127
        public byte bSerieNr;     // 0 => 255
        public UInt16 usTargetLoad;  // 0 => 65535 (0 => 6553.5)
        public UInt16 usTargetDuration;   // 0 => 65535 sec
        public UInt16 usPower;                    // 0 => 65535 (0 => 6553.5) Watt
        public byte bTorque;                      // 0 => 255 (25.5) Nm
        public byte bHr;                          // 0 => 255 bpm => #255 = nothing received yet
        public UInt16 usDuration;         // 0 => 65535   sec
        public UInt16 usWork;             // 0 => 65535 (0 => 6553.5) KJoule
        public UInt16 usDistance;  // 0 => 65535 Meter
        public byte bHrMeasure;                   // 0 => 255 sec
        public byte bHrLimit;                     // 0 => 255 sec
        public UInt16 usSpeed1;            // 0 => 65535  (0 => 6553.5) km/h
        public UInt16 usSpeed2;          // 0 => 65535   (0 => 6553.5) km/h
        public byte bLRC;

        /// <summary>
        /// Only multi-byte fields are passed through here; a single byte reads the same in either
        /// byte order.
        /// </summary>
        public void ConvertBytes()
        {
            this.usTargetLoad = ByteArrayConversion.SwapBytes(this.usTargetLoad);
            this.usTargetDuration = ByteArrayConversion.SwapBytes(this.usTargetDuration);
            this.usPower = ByteArrayConversion.SwapBytes(this.usPower);
            this.usDuration = ByteArrayConversion.SwapBytes(this.usDuration);
            this.usWork = ByteArrayConversion.SwapBytes(this.usWork);
            this.usDistance = ByteArrayConversion.SwapBytes(this.usDistance);
        }


        /// <summary>
        /// With Pack = 1 the field sizes add up to 1+1+2+2+2+1+1+2+2+2+1+1+2+2+1, so this returns
        /// 23.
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
            String result = "ExerciseIndex = " + this.ExerciseIndex.ToString() + "\r\n" +
                            "Done = " + this.Done.ToString() + "\r\n" +
                            "bSerieNr = " + this.bSerieNr.ToString() + "\r\n" +
                            "usTargetLoad = " + this.usTargetLoad.ToString() + "\r\n" +
                            "usTargetDuration = " + this.usTargetDuration.ToString() + "\r\n" +
                            "usPower = " + this.usPower.ToString() + "\r\n" +
                            "bTorque = " + this.bTorque.ToString() + "\r\n" +
                            "bHr = " + this.bHr.ToString() + "\r\n" +
                            "usDuration = " + this.usDuration.ToString() + "\r\n" +
                            "usWork = " + this.usWork.ToString() + "\r\n" +
                            "usDistance = " + this.usDistance.ToString() + "\r\n" +
                            "bHrMeasure = " + this.bHrMeasure.ToString() + "\r\n" +
                            "bHrLimit = " + this.bHrLimit.ToString() + "\r\n" +
                            "usSpeed1 = " + this.usSpeed1.ToString() + "\r\n" +
                            "usSpeed2 = " + this.usSpeed2.ToString() + "\r\n" +
                            "bLRC = " + this.bLRC.ToString();
            return result;
        }

        //Helper functions
        public int ExerciseIndex
        {
            // Masking with 127 drops the done bit, so a bOefIx of 131 (128 + 3) gives index 3.
            get { return 127 & this.bOefIx; }
            // The int value is cast to byte before SetBits receives it, so any bits above the low
            // eight are lost.
            set { this.bOefIx = BitSetters.SetBits(127, this.bOefIx, (byte)value); }
        }

        public bool Done
        {
            // Tests bit 128 alone, so the same byte 131 gives Done true.
            get { return Convert.ToBoolean(128 & this.bOefIx); }
            set { this.bOefIx = BitSetters.SetBit(128, this.bOefIx, value); }
        }

    }
}
