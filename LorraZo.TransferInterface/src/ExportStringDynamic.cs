/*
 * Pairs an EndynStringID with its display text. Both are fixed at construction because the
 * properties have only getters. ToString prints the ID and the text on two lines.
 */
using System;  
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    public class ExportStringDynamic
    {
        private EndynStringID id;
        private string text;

        /// <summary>
        /// The text is stored as given, null included.
        /// </summary>
        public ExportStringDynamic(EndynStringID id, string text)
        {
            this.id = id;
            this.text = text;
        }


        #region Fields

        public EndynStringID ID
        {
            get { return this.id; }
        }

        public string Text
        {
            get { return this.text; }
        }
        #endregion

        #region Object

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            string s = "ID = " + this.id.ToString() + "\r\n"
                    + "Text = " + this.text;

            return s;
        }

        #endregion              
    }
}
