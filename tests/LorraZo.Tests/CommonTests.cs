/*
 * Exercises the shared helpers on their own: a Messenger keyed by message name, with and without a
 * payload and under parallel use; conversion of a packed record to bytes and back with an LRC in
 * its last byte; bit masking; and the merging and conditional removal of list-valued dictionary
 * entries. Each test builds its own objects, so none depends on the database or on another test's
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using LorraZo.Common.ByteManipulation;
using LorraZo.Common.Extensions;
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using Xunit;

namespace LorraZo.Tests
{
    public class MessengerTests
    {
        /// <summary>
        /// Both handlers use the instance field Heard, so each delegate belongs to this Listener;
        /// Unregister(listener) relies on that to drop both handlers with one call.
        /// </summary>
        private class Listener
        {
            public readonly List<string> Heard = new List<string>();
            public void Register(Messenger messenger)
            {
                messenger.Register("SHOW_DIALOG_QUESTION", () => Heard.Add("plain"));
                messenger.Register<string>("SHOW_DIALOG_QUESTION", text => Heard.Add(text));
            }
        }

        [Fact]
        public void DeliversSynchronouslyAndUnregistersEveryHandlerOfTheTarget()
        {
            // A messenger of its own: the program's Msg.Messenger carries the view models' handlers.
            Messenger messenger = new Messenger();
            Listener listener = new Listener();
            Listener other = new Listener();
            listener.Register(messenger);
            other.Register(messenger);

            // A notification with a payload reaches the parameterless handler as well as the
            // string one, in the order they were registered: first "plain", then the payload.
            messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", "question");
            Assert.Equal(new[] { "plain", "question" }, listener.Heard);

            messenger.Unregister(listener);
            // The count for other goes from 2 to 4, so a notification without a payload runs both
            // of its handlers, while the unregistered listener stays at 2.
            messenger.NotifyColleagues("SHOW_DIALOG_QUESTION");
            Assert.Equal(2, listener.Heard.Count);
            Assert.Equal(4, other.Heard.Count);
            messenger.Unregister(other);
        }

        [Fact]
        public void WorkerThreadsMayRegisterAndNotifyAtOnce()
        {
            Messenger messenger = new Messenger();
            int count = 0;
            Parallel.For(0, 200, i =>
            {
                // Even values of i register on K0 and odd values on K1, so 100 handlers land on
                // K0; the notifications on "none" reach no handler and leave count at 0 while the
                // registrations race.
                messenger.Register<int>("K" + (i % 2), n => System.Threading.Interlocked.Add(ref count, n));
                messenger.NotifyColleagues("none", 1);
            });
            messenger.NotifyColleagues("K0", 1);
            // Exactly 100 means no registration was lost to the concurrent calls.
            Assert.Equal(100, count);
        }
    }

    public class ByteArrayConversionTests
    {
        /// <summary>
        /// Pack = 1 lays the fields out without padding: 1 + 2 + 4 + 1 = 8 bytes, with the LRC in
        /// the last byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private class Record
        {
            public byte bType;
            public ushort usValue;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] abName = new byte[4];
            public byte bLRC;
        }

        [Fact]
        public void RecordRoundTripsInTheCardsByteOrderWithItsLrc()
        {
            // SwapBytes stores 0x3412, so the marshalled bytes read 0x12 then 0x34, high byte
            // first, as the first assertion expects.
            Record record = new Record { bType = 7, usValue = ByteArrayConversion.SwapBytes((ushort)0x1234) };
            // Longer text is cut to the fixed length, so "ABCDEF" becomes "ABCD".
            record.abName = ByteArrayConversion.StringToFixedLengthByteArray("ABCDEF", 4);
            // The second argument bounds the size: 2046 leaves room for the 8 bytes, while 4 makes
            // ToByteArray throw ArgumentException at the end of the test.
            byte[] bytes = ByteArrayConversion.ToByteArray(record, 2046);
            // The LRC covers every byte before the last one, and the assertion on bytes[7] expects
            // the XOR of those seven bytes.
            bytes[bytes.Length - 1] = Checksum.CalculateLRC(bytes, bytes.Length - 1);

            Assert.Equal(new byte[] { 7, 0x12, 0x34, (byte)'A', (byte)'B', (byte)'C', (byte)'D' }, bytes.Take(7).ToArray());
            Assert.Equal(7 ^ 0x12 ^ 0x34 ^ 'A' ^ 'B' ^ 'C' ^ 'D', bytes[7]);

            Record back = ByteArrayConversion.FromByteArray<Record>(bytes);
            Assert.Equal(0x1234, ByteArrayConversion.SwapBytes(back.usValue));
            Assert.Equal("ABCD", ByteArrayConversion.ByteArrayToString(back.abName));
            Assert.Throws<ArgumentException>(() => ByteArrayConversion.ToByteArray(record, 4));
        }

        [Fact]
        public void BitSettersChangeOnlyTheMaskedBits()
        {
            byte value = 0xA3;
            // SetBits replaces only the masked bits: 0xA3 with mask 0x0F and value 0x05 keeps the
            // high nibble A and gives 0xA5. Clearing bit 0x80 turns 0xA3 into 0x23, and setting
            // bit 0x40 turns it into 0xE3.
            Assert.Equal(0xA5, BitSetters.SetBits(0x0F, value, 0x05));
            Assert.Equal(0x23, BitSetters.SetBit(0x80, value, false));
            Assert.Equal(0xE3, BitSetters.SetBit(0x40, value, true));
            Assert.Equal(0x78563412u, ByteArrayConversion.SwapBytes(0x12345678u));
        }
    }

    public class DictionaryExtensionsTests
    {
        [Fact]
        public void UnmergeKeepsWhatAnotherRetainedTestStillHolds()
        {
            var concept = new Dictionary<int, List<int>>();
            // AddDictElement merges into an existing key without duplicates: {10, 11} followed by
            // {11, 12} gives {10, 11, 12}.
            concept.AddDictElement(1, new List<int> { 10, 11 });
            concept.AddDictElement(1, new List<int> { 11, 12 });
            concept.AddDictElement(2, new List<int> { 20 });
            Assert.Equal(new[] { 10, 11, 12 }, concept[1]);

            var retained = new Dictionary<int, List<int>> { { 1, new List<int> { 11 } } };
            var unmerged = new Dictionary<int, List<int>> { { 1, new List<int> { 10, 11 } }, { 2, new List<int> { 20 } } };
            // Values listed in unmerged are removed unless retained still holds them under the
            // same key: from key 1, 10 goes and 11 stays. Key 2 loses 20 and, left empty, is
            // removed.
            concept.ConditionalRemoveDictElement(retained, unmerged);

            Assert.Equal(new[] { 11, 12 }, concept[1]);
            Assert.False(concept.ContainsKey(2));
        }
    }
}
