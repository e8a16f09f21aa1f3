/*
 * Pairs a MillStringID with its display text, both fixed at construction because the properties
 * have only getters. ToString prints the ID and the text on two lines, the same layout as
 * ExportStringDynamic.
 */
using System;  
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    public class ExportStringMill
    {
        private MillStringID id;
        private string text;

        public ExportStringMill(MillStringID id, string text)
        {
            this.id = id;
            this.text = text;
        }


        #region Fields

        public MillStringID ID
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
