/*
 * Flags enum of file access rights, in which ReadWrite (3) is Read (1) and Write (2) combined.
 */
using System;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Access rights for a file
    /// </summary>
    [Flags]
    public enum FileAccess
    {
        Read = 1,
        Write = 2,
        ReadWrite = 3,
    }
}
