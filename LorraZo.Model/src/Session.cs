/*
 * Holds a session's ID, sequence number, activity state ID and creation time.
 */
using System;

namespace LorraZo.Model
{
    public partial class Session
    {
        public int SessionID { get; set; }
        public int SeqNr { get; set; }
        public int ActivityStateID { get; set; }
        public System.DateTime CreationDate { get; set; }
    }
}
