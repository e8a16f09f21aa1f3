/*
 * One test session with its name, indication and date, holding the results of cardio, extra, mill,
 * motion and strength tests in separate collections, one per test type.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class TestResult
    {
        /// <summary>
        /// All five collections start empty, so results can be added to a new instance at once; a
        /// HashSet also ignores an item already present by its equality.
        /// </summary>
        public TestResult()
        {
            this.cardiotest_results = new HashSet<CardiotestResult>();
            this.extratest_results = new HashSet<ExtratestResult>();
            this.milltest_results = new HashSet<MilltestResult>();
            this.motiontest_results = new HashSet<MotiontestResult>();
            this.strengthtest_results = new HashSet<StrengthtestResult>();
        }
    
        public int TestResultID { get; set; }
        public string Name { get; set; }
        public int IndicationID { get; set; }
        public System.DateTime DoneDate { get; set; }
        public virtual ICollection<CardiotestResult> cardiotest_results { get; set; }
        public virtual ICollection<ExtratestResult> extratest_results { get; set; }
        public virtual Indication indication { get; set; }
        public virtual ICollection<MilltestResult> milltest_results { get; set; }
        public virtual ICollection<MotiontestResult> motiontest_results { get; set; }
        public virtual ICollection<StrengthtestResult> strengthtest_results { get; set; }
    }
}
