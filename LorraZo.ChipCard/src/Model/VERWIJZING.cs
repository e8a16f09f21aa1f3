/*
 * Maps one referral record in packed card layout, 4+4+2+1 = 11 bytes. The private usGewicht
 * carries three values: a 14-bit Weight in bits 0 to 13, DayDone in bit 14 and FixedOrder in bit
 * 15. Callers reach it only through those properties. ConvertBytes converts the multi-byte fields
 * between card and in-memory order.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;
using LorraZo.ChipCard.Model;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class VERWIJZING : ICCRecord
    {
		public UInt32 uiID;
		public UInt32 uiCustId;
		private UInt16 usGewicht;
		public Byte bLRC;

		/// <summary>
		/// usGewicht is converted as a whole. The masks in Weight, DayDone and FixedOrder apply to
		/// the value as it stands, so they give the intended bits only after this step.
		/// </summary>
		public void ConvertBytes()
		{
			uiID = ByteArrayConversion.SwapBytes( uiID );
			uiCustId = ByteArrayConversion.SwapBytes( uiCustId );
			usGewicht = ByteArrayConversion.SwapBytes( usGewicht );
		}

		public int Size()
		{
			return Marshal.SizeOf( this );
		}

		public CCLrcErrorCode LRCErrorCode
		{
			get { return CCLrcErrorCode.ERR_VERWIJZING; }
		}

		public override string ToString()
		{
			string s =
				"uiID = " + uiID.ToString() + "\r\n" +
				"uiCustId = " + uiCustId.ToString() + "\r\n" +
				"Weight = " + Weight.ToString() + "\r\n" +
				"DayDone = " + DayDone.ToString() + "\r\n" +
				"FixedOrder = " + FixedOrder.ToString() + "\r\n" +
				"bLRC = " + bLRC.ToString();

			return s;
		}

        /// <summary>
        /// The getter masks with 0x3FFF, so it ranges from 0 to 16383. For example, usGewicht
        /// 0xC0C8 gives Weight 0xC8 = 200, with DayDone and FixedOrder both true. The setter passes
        /// the same mask to SetBits together with the current value.
        /// </summary>
        public int Weight
        {
            get
            {
                return 0x3FFF & usGewicht;
            }
            set
            {
                usGewicht = Common.ByteManipulation.BitSetters.SetBits((UInt16)0x3FFF, this.usGewicht, (UInt16)value);
            }
        }

        public bool DayDone
        {
            get
            {
                 return Convert.ToBoolean(0x4000 & usGewicht);
            }
            set
            {
                usGewicht = Common.ByteManipulation.BitSetters.SetBit((UInt16)0x4000, this.usGewicht, value);
            }
        }

        public bool FixedOrder
        {
            get
            {
                return Convert.ToBoolean(0x8000 & usGewicht);
            }
            set
            {
                usGewicht = Common.ByteManipulation.BitSetters.SetBit((UInt16)0x8000, this.usGewicht, value);
            }
        }

    }
}
