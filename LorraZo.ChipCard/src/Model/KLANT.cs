/*
 * Holds the client record in two bytes: one that packs age and sex, then the LRC byte. Age and Sex
 * read the two parts of bAge, and ConvertBytes leaves the fields unchanged because both are single
 * bytes.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.ChipCard.Helpers;
using LorraZo.Common;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public class KLANT : ICCRecord
    {
        private byte bAge; //bit 0-6 Age, bit 7 Sex
        public byte bLRC;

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
            get { return CCLrcErrorCode.ERR_KLANT; }
        }

        public override string ToString()
        {
            String result = "Age = " + this.Age.ToString() + "\r\n" +
                            "Sex = " + this.Sex.ToString() + "\r\n" +
                            "bLRC = " + this.bLRC.ToString();
            return result;
        }

        //Helper functions
        public int Age
        {
            // Masking with 127 gives an age from 0 to 127.
            get { return 127 & this.bAge; }
            set { this.bAge = BitSetters.SetBits(127, this.bAge, (byte)value); }
        }

        public CCClientSex Sex
        {
            // The mask leaves bit 7 in place, so Sex is cast from 0 or 128, not from 0 or 1. For
            // example, bAge 163 (128 + 35) gives Age 35 and a Sex value of 128.
            get { return (CCClientSex)(128 & this.bAge); }
            set { this.bAge = BitSetters.SetBits(128, this.bAge, (byte)value); }
        }

    }
}
