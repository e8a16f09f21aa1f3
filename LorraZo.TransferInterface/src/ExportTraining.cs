/*
 * Holds one training day's status for export as a plain mutable record. It carries identifiers,
 * progress flags, an increment percentage, the month and day, and the card's type, read-only flag
 * and data state. Values come from the full constructor, or from setters after the parameterless
 * one. Nothing checks ranges or keeps the flags consistent with each other. ToString lays the
 * values out one per line for diagnostics.
 */
using System;  
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Implements IExportData, like the card header, patient, exercise list, machine list and
    /// string list records in this namespace.
    /// </summary>
    public class ExportTraining : IExportData
    {
        private uint uniqueID;
        private int trainingNumber;
        private bool dayDone;
        private bool orderFixed;
        /// <summary>
        /// Unlike the other numeric fields, this one defaults to 100 rather than 0.
        /// </summary>
        private int incPercent;
        /// <summary>
        /// Month and day are separate ints with no year, and both default to 0. Nothing here checks
        /// that they form a real date.
        /// </summary>
        private int month;
        private int day;
        private bool started;
        private bool done;

        /// <summary>
        /// These three card fields repeat the ones in ExportCardheader. Nothing keeps the two
        /// objects in step, so a caller filling both must set the values in both.
        /// </summary>
        private CardType cardType;
        private bool readonlyCard;
        private CardDataState cardDataState;

        /// <summary>
        /// Defaults are zero IDs and date parts, all flags false, IncPercent 100, and a normal,
        /// writable card in the normal data state.
        /// </summary>
        public ExportTraining()
        {
            this.uniqueID = 0;
            this.trainingNumber = 0;
            this.dayDone = false;
            this.orderFixed = false;
            this.incPercent = 100;
            this.month = 0;
            this.day = 0;
            this.started = false;
            this.done = false;

            this.cardType = CardType.ONE_TREAT;
            this.readonlyCard = false;
            this.cardDataState = CardDataState.INITIAL;
        }

        /// <summary>
        /// Copies every argument as given, without range checks. The parameters follow the field
        /// order, so the long run of adjacent int and bool arguments is easy to swap without the
        /// compiler noticing.
        /// </summary>
        public ExportTraining(uint uniqueID, int trainingNumber, bool dayDone, bool orderFixed, int incPercent, int month, int day,
                              bool started, bool done, CardType cardType, bool readonlyCard, CardDataState cardDataState)
        {
            this.uniqueID = uniqueID;
            this.trainingNumber = trainingNumber;
            this.dayDone = dayDone;
            this.orderFixed = orderFixed;
            this.incPercent = incPercent;
            this.month = month;
            this.day = day;
            this.started = started;
            this.done = done;

            this.cardType = cardType;
            this.readonlyCard = readonlyCard;
            this.cardDataState = cardDataState;
        }

        public uint UniqueID
        {
            get { return uniqueID; }
            set { uniqueID = value; }
        }

        public int TrainingNumber
        {
            get { return trainingNumber; }
            set { trainingNumber = value; }
        }

        public bool DayDone
        {
            get { return dayDone; }
            set { dayDone = value; }
        }

        public bool OrderFixed
        {
            get { return orderFixed; }
            set { orderFixed = value; }
        }

        public int IncPercent
        {
            get { return incPercent; }
            set { incPercent = value; }
        }

        public int Month
        {
            get { return month; }
            set { month = value; }
        }

        public int Day
        {
            get { return day; }
            set { day = value; }
        }

        public bool Started
        {
            get { return started; }
            set { started = value; }
        }

        public bool Done
        {
            get { return done; }
            set { done = value; }
        }

        public CardType CardType
        {
            get { return cardType; }
            set { cardType = value; }
        }

        public bool ReadonlyCard
        {
            get { return readonlyCard; }
            set { readonlyCard = value; }
        }

        public CardDataState CardDataState
        {
            get { return cardDataState; }
            set { cardDataState = value; }
        }

        #region Object

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Enum and bool values print through their own ToString, so a default object shows
            // lines such as "CardType = NormalCard" and "DayDone = False". The last line has no
            // trailing line break.
            string s = "Export Training data\r\n"
                    + "=====================\r\n"
                    + "UniqueID = " + this.uniqueID.ToString() + "\r\n"
                    + "TrainingNumber = " + this.trainingNumber.ToString() + "\r\n"
                    + "DayDone = " + this.dayDone.ToString() + "\r\n"
                    + "OrderFixed = " + this.orderFixed.ToString() + "\r\n"
                    + "IncPercent = " + this.incPercent.ToString() + "\r\n"
                    + "Month = " + this.month.ToString() + "\r\n"
                    + "Day = " + this.day.ToString() + "\r\n"
                    + "Started = " + this.started.ToString() + "\r\n"
                    + "Done = " + this.done.ToString() + "\r\n"
                    + "CardType = " + this.cardType.ToString() + "\r\n"
                    + "ReadonlyCard = " + this.readonlyCard.ToString() + "\r\n"
                    + "CardDataState = " + this.cardDataState.ToString();

            return s;
        }
        #endregion
    }
}
