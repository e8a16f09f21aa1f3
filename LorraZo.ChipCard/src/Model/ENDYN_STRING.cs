/*
 * Describes a display string record: an ID, a text field of fixed size marshalled inline, and an
 * LRC byte. StringText converts between the byte array and a string through ByteArrayConversion.
 * Its setter passes DISPLAYSTRING_SIZE so the array is built for that fixed length. ConvertBytes
 * leaves every field unchanged.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.ChipCard.Helpers;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    /// <summary>
    /// Being a struct, each copy is separate: setting StringText on a copy taken from a list does
    /// not change the record stored in that list.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ENDYN_STRING : ICCRecord
    {
        private const int DISPLAYSTRING_SIZE = 4;
        public CCEndynStringID bStringID;
        /// <summary>
        /// ByValArray marshals the array as DISPLAYSTRING_SIZE bytes inline between bStringID and
        /// bLRC, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ENDYN_STRING.DISPLAYSTRING_SIZE)]
        private byte[] abString;                  // DISPLAYSTRING_SIZE 
        public byte bLRC;

        public string StringText
        {
            get { return ByteArrayConversion.ByteArrayToString(this.abString); }
            set { this.abString = ByteArrayConversion.StringToFixedLengthByteArray(value, ENDYN_STRING.DISPLAYSTRING_SIZE); }
        }

        public void ConvertBytes()
        {
            return;
        }

        public int Size()
        {
            return Marshal.SizeOf(this);
        }

        public CCLrcErrorCode LRCErrorCode
        {
            get { return CCLrcErrorCode.ERR_ENDYN_STRING; }
        }

        public override string ToString()
        {
            String result = "bStringID = " + this.bStringID.ToString() + "\r\n" +
                            "StringText = " + this.StringText.ToString() + "\r\n" +
                            "bLRC = " + this.bLRC.ToString();
            return result;
        }

    }
}
