/*
 * Holds one treatment record in five single-byte fields: bMonth, a packed bDay, bBehanNr, bIncPerc
 * and the LRC byte. Day, Started and Done each read separate bits of bDay. ConvertBytes leaves
 * everything unchanged because no field is wider than a byte.
 */
using System;
using System.Runtime.InteropServices;
using LorraZo.ChipCard.Helpers;
using LorraZo.Common;
using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Model
{
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public class BEHANDELING : ICCRecord
    {
        public byte bMonth;       // 1 => 12
        /// <summary>
        /// Bit 5 is not read by any property here. For example, bDay 197 (128 + 64 + 5) gives Day
        /// 5, Started true and Done true.
        /// </summary>
        private byte bDay;   // b0-4 = Day: 1 => 31, b5 = ?, b6 = Treat, b7 = Done
        public byte bBehanNr;     // 1 - 255 / 0 = verwijderd
        public byte bIncPerc;     // 0 - 255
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
            get { return CCLrcErrorCode.ERR_BEHANDELING; }
        }

        public override string ToString()
        {
            String result = "bMonth = " + this.bMonth.ToString() + "\r\n" +
                            "Day = " + this.Day.ToString() + "\r\n" +
                            "Started = " + this.Started.ToString() + "\r\n" +
                            "Done = " + this.Done.ToString() + "\r\n" +
                            "bBehanNr = " + this.bBehanNr.ToString() + "\r\n" +
                            "bIncPerc = " + this.bIncPerc.ToString() + "\r\n" +
                            "bLRC = " + this.bLRC.ToString();
            return result;
        }

        //Helper functions
        public int Day
        {
            // Masking with 31 yields 0 to 31, and nothing here rejects 0 as a day.
            get { return 31 & this.bDay; }
            set { this.bDay = BitSetters.SetBits(31, this.bDay, (byte)value); }
        }

        public bool Started
        {
            // Started reads bit 6, the bit the field comment calls Treat.
            get { return Convert.ToBoolean(64 & this.bDay); }
            set { this.bDay = BitSetters.SetBit(64, this.bDay, value); }
        }

        public bool Done
        {
            get { return Convert.ToBoolean(128 & this.bDay); }
            // SetBit receives only bit 128, so setting Done is meant to leave the day and started
            // bits in place.
            set { this.bDay = BitSetters.SetBit(128, this.bDay, value); }
        }
    }
}
