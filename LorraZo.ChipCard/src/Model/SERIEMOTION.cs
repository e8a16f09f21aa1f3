/*
 * Holds one exercise series as a fixed, packed chip card record: targets, speed, duration, work,
 * distance, MET, power, oxygen and heart rate values, with a trailing LRC byte. Sequential layout
 * with Pack=1 makes the field order the byte order of the record, so fields must not be reordered
 * or resized. ConvertBytes swaps every two-byte field and leaves single bytes alone. Size reports
 * the marshaled length. The ExerciseIndex and Done properties share one packed byte.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
	/**
	 * Serie Model
	 * */
	[
		Serializable(),
		StructLayout(LayoutKind.Sequential, Pack=1)
	]
	public class SERIEMOTION: 
		ICCRecord,
		ISeries
	{
		/// <summary>
		/// Packs two values into one byte: the low seven bits (mask 127) hold the exercise index
		/// and the high bit (mask 128) holds the done flag. For example, 133 (0x85) gives
		/// ExerciseIndex 5 and Done true. Read and write it only through those two properties.
		/// </summary>
		private byte bOefIx;
		/** Series number
		 * */
		public byte bSerieNr;
		/** Target angle for series
		 * */
		public byte bTargetAngle;
		/** Target load for series
		 * */
		public ushort usTargetLoad;
		/** Target Duration for series
		 * */
		public ushort usTargetDuration;
		/** Max speed attained during series
		 * */
		public ushort usSpeedMax;
		/** 0 = Do NOT use autospeed, 1 = use autospeed
		 * */
		public byte bAutoSpeed;
		/** Angle of the exericse during series
		 * */
		public byte bAngle;
		/** Resulting speed
		 * */
		public ushort usSpeed;
		/** Duration of series
		 * */
		public ushort usDuration;
		/** Resulting Work
		 * */
		public ushort usWork;
		/** Distance of series
		 * */
		public ushort usDistance;
		/** MET value attained
		 * */
		public ushort usMET;
		/** Power level attained
		 * */
		public ushort usPower;
		/** 02 consumption level attained
		 * */
		public ushort usVO2;	// O2
		/** HR measurement type for series.
		 * Constants defined in SerieMotionNorm: HF_MEASURE_INACTIVE, HF_MEASURE_ACTIVE, HF_MEASURE_EACH_SERIE
		 * */
		public byte bHrMeasure;
		/** HR min level during series measurement
		 * */
		public byte bHrMin;
		/** HR max level during series measurement
		 * */
		public byte bHrMax;
		/** HR average level during series measurement
		 * */
		public byte bHrAvg;
		/** Longitudinal redundancy check code
		 * */
		public byte bLRC;

		/** Convert each byte of this message from little endian to big endian
		 * */
		public void ConvertBytes()
		{
			// Only the ushort fields are swapped, because the byte fields, bOefIx and bLRC
			// included, have no byte order. A new ushort field must be added here too, or it keeps
			// the card's byte order.
			usTargetLoad = ByteArrayConversion.SwapBytes(usTargetLoad);
			usTargetDuration = ByteArrayConversion.SwapBytes(usTargetDuration);
			usSpeedMax = ByteArrayConversion.SwapBytes(usSpeedMax);
			usSpeed = ByteArrayConversion.SwapBytes(usSpeed);
			usDuration = ByteArrayConversion.SwapBytes(usDuration);
			usWork = ByteArrayConversion.SwapBytes(usWork);
			usDistance = ByteArrayConversion.SwapBytes(usDistance);
			usMET = ByteArrayConversion.SwapBytes(usMET);
			usPower = ByteArrayConversion.SwapBytes(usPower);
			usVO2 = ByteArrayConversion.SwapBytes(usVO2);
		}//ConvertBytes()

		/// <summary>
		/// Calculate the serialized size of this class.
		/// </summary>
		/// <returns>Size of serialized class</returns>
		public int Size()
		{
			// With Pack=1 there is no padding: ten byte fields and ten ushort fields give 10 + 20
			// = 30 bytes.
			return Marshal.SizeOf(this);
		}//Size()

		/// <summary>
		/// Get the LRC code for this class.
		/// </summary>
		public CCLrcErrorCode LRCErrorCode
		{
			// A fixed code for every series record, independent of the field values.
			get{ return CCLrcErrorCode.ERR_SERIE; }
		}

		/** ToString
		 * */
		public override string ToString()
		{
			string strReturn;
			
			// Shows the packed byte through ExerciseIndex and Done instead of raw bOefIx. The
			// ushort values print in whatever byte order the fields hold at the time.
			strReturn = "ExerciseIndex = " + ExerciseIndex + "\r\n";
			strReturn += "Done = " + Done + "\r\n";
			strReturn += "bSerieNr = " + bSerieNr + "\r\n";
			strReturn += "bTargetAngle = " + bTargetAngle + "\r\n";
			strReturn += "usTargetLoad = " + usTargetLoad + "\r\n";
			strReturn += "usTargetDuration = " + usTargetDuration + "\r\n";
			strReturn += "usSpeedMax = " + usSpeedMax + "\r\n";
			strReturn += "bAutoSpeed = " + bAutoSpeed + "\r\n";
			strReturn += "bAngle = " + bAngle + "\r\n";
			strReturn += "usSpeed = " + usSpeed + "\r\n";
			strReturn += "usDuration = " + usDuration + "\r\n";
			strReturn += "usWork = " + usWork + "\r\n";
			strReturn += "usDistance = " + usDistance + "\r\n";
			strReturn += "usMET = " + usMET + "\r\n";
			strReturn += "usPower = " + usPower + "\r\n";
			strReturn += "usVO2 = " + usVO2 + "\r\n";
			strReturn += "bHrMeasure = " + bHrMeasure + "\r\n";
			strReturn += "bHrMin = " + bHrMin + "\r\n";
			strReturn += "bHrMax = " + bHrMax + "\r\n";
			strReturn += "bHrAvg = " + bHrAvg + "\r\n";
			strReturn += "bLRC = " + bLRC;

			return strReturn;
		}

		/** Set exercise index
		 * */
		public int ExerciseIndex 
		{
			// Keeps only bits 0 to 6, so the index read back is always between 0 and 127.
			get{ return ((127) & (bOefIx)); }
			// The value is cast to byte before BitSetters.SetBits gets it with mask 127, so an
			// index above 255 loses its high bits in the cast.
			set{ bOefIx = BitSetters.SetBits(127, bOefIx, (byte)value); }
		}

		/** Set done variable
		 * */
		public bool Done
		{
			// True whenever bit 7 is set, whatever the index bits hold.
			get{ return Convert.ToBoolean(128 & bOefIx); }
			set{ bOefIx = BitSetters.SetBit(128, bOefIx, value); }
		}

	}//SERIEMOTION
}
