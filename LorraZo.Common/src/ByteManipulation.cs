/*
 * Byte handling for the chip-card records: the card stores multi-byte fields big-endian, the PC
 * little-endian, so 16 and 32-bit fields are swapped; records are marshalled to and from their
 * sequential byte layout; each record ends with an LRC (XOR of its bytes).
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LorraZo.Common.ByteManipulation
{
    public static class ByteArrayConversion
    {
        public enum BaseType
        {
            Hex,
            HEX = Hex,
            DECIMAL
        }

        public static ushort SwapBytes(ushort value)
        {
            return (ushort)((value >> 8) | (value << 8));
        }

        public static short SwapBytes(short value)
        {
            return (short)SwapBytes((ushort)value);
        }

        public static uint SwapBytes(uint value)
        {
            return (value >> 24) | ((value >> 8) & 0x0000FF00) | ((value << 8) & 0x00FF0000) | (value << 24);
        }

        /// <summary>ASCII text up to the first zero byte.</summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            if (bytes == null) return string.Empty;
            int length = Array.IndexOf(bytes, (byte)0);
            if (length < 0) length = bytes.Length;
            return Encoding.ASCII.GetString(bytes, 0, length);
        }

        /// <summary>The bytes as hex or decimal numbers, a line for each group.</summary>
        public static string ByteArrayToFormattedString(byte[] bytes, int bytesPerGroup, BaseType baseType)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                if (i > 0) text.Append(i % bytesPerGroup == 0 ? Environment.NewLine : " ");
                text.Append(baseType == BaseType.DECIMAL ? bytes[i].ToString("D3") : bytes[i].ToString("X2"));
            }
            return text.ToString();
        }

        /// <summary>ASCII bytes of the text, cut or padded with zeros to the length.</summary>
        public static byte[] StringToFixedLengthByteArray(string text, int length)
        {
            byte[] bytes = new byte[length];
            byte[] ascii = Encoding.ASCII.GetBytes(text ?? string.Empty);
            Array.Copy(ascii, bytes, Math.Min(ascii.Length, length));
            return bytes;
        }

        /// <summary>Copies the ASCII text into the array, cut so that a zero byte ends it.</summary>
        public static void StringToNullTerminatedByteArray(string text, byte[] destination)
        {
            byte[] ascii = Encoding.ASCII.GetBytes(text ?? string.Empty);
            int length = Math.Min(ascii.Length, destination.Length - 1);
            Array.Clear(destination, 0, destination.Length);
            Array.Copy(ascii, destination, length);
        }

        /// <summary>The marshalled bytes of a sequential record, at most maxSize of them.</summary>
        public static byte[] ToByteArray(object structure, int maxSize)
        {
            int size = Marshal.SizeOf(structure);
            if (size > maxSize) throw new ArgumentException("The record is larger than " + maxSize + " bytes.");
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, buffer, false);
                Marshal.Copy(buffer, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return bytes;
        }

        public static T FromByteArray<T>(byte[] bytes)
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        public static void WriteBytesToArray(byte[] bytes, int value, int count)
        {
            for (int i = 0; i < count && i < bytes.Length; i++)
            {
                bytes[i] = (byte)value;
            }
        }

        public static void WriteAlternatingBytesToArray(byte[] bytes, int first, int second, int count)
        {
            for (int i = 0; i < count && i < bytes.Length; i++)
            {
                bytes[i] = (byte)(i % 2 == 0 ? first : second);
            }
        }

        public static bool ByteArrayFilledWithByte(byte[] bytes, int value)
        {
            foreach (byte b in bytes)
            {
                if (b != (byte)value) return false;
            }
            return true;
        }

        public static bool ByteArrayEqual(byte[] first, byte[] second, int length)
        {
            if (first == null || second == null || first.Length < length || second.Length < length) return false;
            for (int i = 0; i < length; i++)
            {
                if (first[i] != second[i]) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Sets the bits of a mask in a value: SetBit switches them all on or off, SetBits puts the
    /// bits of the new value that lie within the mask there and keeps the others.
    /// </summary>
    public static class BitSetters
    {
        public static byte SetBit(byte mask, byte value, bool on)
        {
            return (byte)(on ? value | mask : value & ~mask);
        }

        public static ushort SetBit(ushort mask, ushort value, bool on)
        {
            return (ushort)(on ? value | mask : value & ~mask);
        }

        public static byte SetBits(byte mask, byte value, byte bits)
        {
            return (byte)((value & ~mask) | (bits & mask));
        }

        public static ushort SetBits(ushort mask, ushort value, ushort bits)
        {
            return (ushort)((value & ~mask) | (bits & mask));
        }
    }

    public static class Checksum
    {
        /// <summary>XOR of the first length bytes.</summary>
        public static byte CalculateLRC(byte[] bytes, int length)
        {
            byte lrc = 0;
            for (int i = 0; i < length; i++)
            {
                lrc ^= bytes[i];
            }
            return lrc;
        }
    }
}
