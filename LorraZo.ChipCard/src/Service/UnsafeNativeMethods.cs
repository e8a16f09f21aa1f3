/*
 * kernel32 LoadLibrary, which ChipcardBase uses to load the memory card driver (MCSCM.dll or
 * MCCHIPDR.dll) from the program folder before the first MCard call, so that the DllImports of
 * UnsafeMCardAPIMethods bind to that copy. It returns the module handle, or IntPtr.Zero with the
 * Win32 error available through Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace LorraZo.ChipCard.Service
{
    internal static class UnsafeNativeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string lpFileName);
    }
}
