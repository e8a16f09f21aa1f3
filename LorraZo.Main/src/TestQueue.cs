/*
 * The tests read from cards in client mode, in the order they were read. ApplicationController adds
 * each test under one of four kinds: a test of a known patient (Add), a test without a patient ID
 * that stays on the card only (AddInCCOnly), a test left out because the patient reached the maximum
 * number of test attempts that day (AddExcluded), and a test without physical test results
 * (AddFlexWeb). The queue lives for the whole process and may be used from the card-reading thread,
 * so every access is locked; readers get a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorraZo.Main
{
    /// <summary>
    /// Kind of a queued test.
    /// </summary>
    public enum TestQueueItemType
    {
        TEST,
        CC_ONLY,
        EXCLUDED,
        FLEXWEB,
    }

    /// <summary>
    /// One queued test.
    /// </summary>
    public class TestQueueItem
    {
        public TestQueueItemType ItemType { get; set; }
        public string XMLFilePath { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// The patient's custom ID as read from the card.
        /// </summary>
        public string PID { get; set; }
        public DateTime QueuedAt { get; set; }
    }

    public static class TestQueue
    {
        private static readonly List<TestQueueItem> _items = new List<TestQueueItem>();
        private static readonly object _lock = new object();

        public static void Add(string xmlPath, string firstName, string lastName, string pid)
        {
            Enqueue(TestQueueItemType.TEST, xmlPath, firstName, lastName, pid);
        }

        public static void AddInCCOnly(string xmlPath)
        {
            Enqueue(TestQueueItemType.CC_ONLY, xmlPath, null, null, null);
        }

        public static void AddExcluded(string xmlPath, string firstName, string lastName, string pid)
        {
            Enqueue(TestQueueItemType.EXCLUDED, xmlPath, firstName, lastName, pid);
        }

        public static void AddFlexWeb(string xmlPath, string firstName, string lastName, string pid)
        {
            Enqueue(TestQueueItemType.FLEXWEB, xmlPath, firstName, lastName, pid);
        }

        private static void Enqueue(TestQueueItemType type, string xmlPath, string firstName, string lastName, string pid)
        {
            TestQueueItem item = new TestQueueItem()
            {
                ItemType = type,
                XMLFilePath = xmlPath,
                FirstName = firstName,
                LastName = lastName,
                PID = pid,
                QueuedAt = DateTime.Now
            };
            lock (_lock) { _items.Add(item); }
        }
    }
}
