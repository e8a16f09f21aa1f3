/*
 * The card header, the first record of the image at offset 0: sixteen bytes with Pack = 1.
 * ChipcardModule.VerifyHeader accepts it only when bHdrSize equals this marshalled size,
 * bImgVersion is 32, bDimSet is 0 and the LRC matches. usTATAddr is where the TAT directory
 * starts (right after the header) and bNumTATRecords how many entries it has. bCardType packs the
 * card type (bits 0 to 6) and the read-only flag (bit 7); the CardType and Readonly properties
 * read and write the two parts. The creation date and time are stored as separate fields.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CARDHEADER : ICCRecord
    {
        public byte bHdrSize;           // size of this header in bytes
        public byte bImgVersion;        // CCConstants.IMAGE_VERSION (32)
        public byte bDimSet;            // CCConstants.DIMENSION_SET (0)
        public byte bNumTATRecords;     // number of TAT entries
        public UInt16 usTATAddr;        // offset of the first TAT entry
        /// <summary>
        /// Bits 0 to 6 hold CardType and bit 7 Readonly.
        /// </summary>
        private byte bCardType;
        public UInt16 usYear;
        public byte bMonth;
        public byte bDay;
        public byte bHour;
        public byte bMinutes;
        public byte bSeconds;
        public CCDataState bDataState;
        public byte bLRC;

        public CARDHEADER()
        {
        }

        /// <summary>
        /// Only the two 16-bit fields change; a second call restores them.
        /// </summary>
        public void ConvertBytes()
        {
            usTATAddr = ByteArrayConversion.SwapBytes(usTATAddr);
            usYear = ByteArrayConversion.SwapBytes(usYear);
        }

        /// <summary>
        /// 1+1+1+1+2+1+2+1+1+1+1+1+1+1 = 16 bytes.
        /// </summary>
        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_CARDHEADER; }
        }

        public override string ToString()
        {
            string text = "bHdrSize = " + bHdrSize.ToString()
                + "\r\nbImgVersion = " + bImgVersion.ToString()
                + "\r\nbDimSet = " + bDimSet.ToString()
                + "\r\nbNumTATRecords = " + bNumTATRecords.ToString()
                + "\r\nusTATAddr = " + usTATAddr.ToString()
                + "\r\nCardType = " + CardType.ToString()
                + "\r\nReadonly = " + Readonly.ToString()
                + "\r\nusYear = " + usYear.ToString()
                + "\r\nbMonth = " + bMonth.ToString()
                + "\r\nbDay = " + bDay.ToString()
                + "\r\nbHour = " + bHour.ToString()
                + "\r\nbMinutes = " + bMinutes.ToString()
                + "\r\nbSeconds = " + bSeconds.ToString()
                + "\r\nbDataState = " + bDataState.ToString()
                + "\r\nbLRC = " + bLRC.ToString();
            return text;
        }

        public CCCardType CardType
        {
            get { return (CCCardType)(0x7F & bCardType); }
            set { bCardType = BitSetters.SetBits((byte)0x7F, bCardType, (byte)value); }
        }

        public bool Readonly
        {
            get { return Convert.ToBoolean(0x80 & bCardType); }
            set { bCardType = BitSetters.SetBit((byte)0x80, bCardType, value); }
        }
    }
}
