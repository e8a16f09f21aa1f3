/*
 * Maps one mill series record byte for byte in the card layout, using Pack = 1 with no padding.
 * After a raw read, ConvertBytes must run before the 16-bit fields are used. It runs again before
 * writing. bOefIx packs two values, the exercise index and the Done flag, and the ExerciseIndex
 * and Done properties read and write it. Size reports the packed length, and LRCErrorCode names
 * the error code that belongs to this record type.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;
using LorraZo.ChipCard.Model;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SERIEMILL : ICCRecord, ISeries
    {
		private Byte bOefIx;		//7 bits index, 1 bit Done
		public Byte bSerieNr;
		public Byte bTargetAngle;		//7 bits angle, 1 bit measure wanyt
		public UInt16 usTargetLoad;
		public UInt16 usTargetDuration;
		public Byte bAngle;
		public UInt16 usSpeed;
		public UInt16 usDuration;
		public UInt16 usWork;
		public UInt16 usDistance;
		public Byte bHrMeasure;		//7 bits hr, 1 bit hr-measurement-done
		public byte bLRC;

        /// <summary>
        /// Only the 16-bit fields go through SwapBytes. The single bytes, including the bit-packed
        /// bOefIx, bTargetAngle and bHrMeasure, have no byte order and are left alone.
        /// </summary>
        public void ConvertBytes()
        {
            usTargetLoad = ByteArrayConversion.SwapBytes(usTargetLoad);
            usTargetDuration = ByteArrayConversion.SwapBytes(usTargetDuration);
            usSpeed = ByteArrayConversion.SwapBytes(usSpeed);
            usDuration = ByteArrayConversion.SwapBytes(usDuration);
            usWork = ByteArrayConversion.SwapBytes(usWork);
            usDistance = ByteArrayConversion.SwapBytes(usDistance);
        }

        /// <summary>
        /// Marshal.SizeOf of the packed layout is 1+1+1+2+2+1+2+2+2+2+1+1 = 18 bytes. Adding,
        /// removing or reordering a field changes this size and the card layout with it.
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
                "bTargetAngle = " + bTargetAngle.ToString() + "\r\n" +
                "usTargetLoad = " + usTargetLoad.ToString() + "\r\n" +
                "usTargetDuration = " + usTargetDuration.ToString() + "\r\n" +
                "bAngle = " + bAngle.ToString() + "\r\n" +
                "usSpeed = " + usSpeed.ToString() + "\r\n" +
                "usDuration = " + usDuration.ToString() + "\r\n" +
                "usWork = " + usWork.ToString() + "\r\n" +
                "usDistance = " + usDistance.ToString() + "\r\n" +
                "bHrMeasure = " + bHrMeasure.ToString() + "\r\n" +
                "bLRC = " + bLRC.ToString();

            return s;
        }


        /// <summary>
        /// The getter keeps the low 7 bits, for example bOefIx 0x85 (133) gives 133 &amp; 127 = 5.
        /// The setter passes the same 127 mask to SetBits together with the current byte, so the
        /// index shares its byte with Done.
        /// </summary>
        public int ExerciseIndex
        {
            get
            {
                return 127 & bOefIx;
            }
            set
            {
                bOefIx = Common.ByteManipulation.BitSetters.SetBits((byte)127, this.bOefIx, (byte)value);
            }
        }

        /// <summary>
        /// Bit 7 of bOefIx is the flag: for 0x85, 128 &amp; 133 = 128, and Convert.ToBoolean turns
        /// any nonzero int into true.
        /// </summary>
        public bool Done
        {
            get
            {
                return Convert.ToBoolean(128 & bOefIx);
            }
            set
            {
                bOefIx = Common.ByteManipulation.BitSetters.SetBit((byte)128, this.bOefIx, value);
            }
        }

    }

   
}
