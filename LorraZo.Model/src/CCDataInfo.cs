/*
 * Links a patient to a new data record through its ID and CCDataType. For a card read in client
 * mode it also carries who the data belongs to as written on the card (PatientIdentification), when
 * the test was done, the file the data was exported to, and the test results read, which
 * ApplicationController uses to queue the test (TestQueue) or pass it on.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class CCDataInfo
    {
        public int PatientID { get; set; }
        public int NewDataID { get; set; }
        public CCDataType TypeOfData { get; set; }

        /// <summary>
        /// The patient as identified on the card; PID is the patient's custom ID (empty for an
        /// anonymous card).
        /// </summary>
        public PatientIdentification PatientIdentification { get; set; }
        /// <summary>
        /// Date and time the test on the card was done.
        /// </summary>
        public DateTime TestDateTime { get; set; }
        /// <summary>
        /// Full path of the file the card data was written to, if any.
        /// </summary>
        public string XMLFilePath { get; set; }
        /// <summary>
        /// The physical test read from the card, with one result per test exercise.
        /// </summary>
        public PatientTest PatientTest { get; set; }
        /// <summary>
        /// The test result records read from the card.
        /// </summary>
        public List<TestResult> TestResults { get; set; }
    }
}
