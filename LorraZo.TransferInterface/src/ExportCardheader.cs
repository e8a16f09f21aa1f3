/*
 * Carries the header of a training card for export: its type, whether it is read-only, its data
 * state and when it was created. It is a mutable record filled by one of two constructors or by
 * setters. ToString prints the four values one per line.
 */
using System;  
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    public class ExportCardheader : IExportData
    {
        private CardType cardType;
        private bool readonlyCard;
        private CardDataState cardDataState;
        /// <summary>
        /// The parameterless constructor puts a local time here. The full constructor keeps
        /// whatever DateTime kind the caller passes.
        /// </summary>
        private DateTime cardCreationDate;

        public ExportCardheader()
        {
            this.cardType = CardType.ONE_TREAT;
            this.readonlyCard = false;
            this.cardDataState = CardDataState.INITIAL;
            // The creation date defaults to the moment of construction, so two default headers
            // made at different times differ only here.
            this.cardCreationDate = DateTime.Now;
        }

        public ExportCardheader(CardType cardType, bool readonlyCard, CardDataState cardDataState, DateTime cardCreationDate)
        {
            this.cardType = cardType;
            this.readonlyCard = readonlyCard;
            this.cardDataState = cardDataState;
            this.cardCreationDate = cardCreationDate;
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

        public DateTime CardCreationDate
        {
            get { return cardCreationDate; }
            set { cardCreationDate = value; }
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
            // The date prints with DateTime.ToString, so its format follows the current culture of
            // the thread.
            string s = "Export Cardheader data\r\n"
                    + "=======================\r\n"
                    + "CardType = " + this.cardType.ToString() + "\r\n"
                    + "ReadonlyCard = " + this.readonlyCard.ToString() + "\r\n"
                    + "CardDataState = " + this.cardDataState.ToString() + "\r\n"
                    + "CardCreationDate = " + this.cardCreationDate.ToString();

            return s;
        }
        #endregion
    }
}
