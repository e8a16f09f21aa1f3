/*
 * Owns one memory card connection handle from MCardConnect, where zero means not connected.
 * Releasing it calls MCardDisconnect with the UNPOWER action, so disposing the handle ends the
 * card connection, the same way SmartcardSafeHandle ends a PC/SC connection.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace LorraZo.ChipCard.Service
{
    /// <summary>
    /// Card connection handle of the memory card driver.
    /// </summary>
    internal sealed class MemorycardSafeHandle : SafeHandle
    {
        /// <summary>
        /// Starts at IntPtr.Zero, so ReleaseHandle runs only after MCardConnect has written a
        /// non-zero value through its ref parameter.
        /// </summary>
        public MemorycardSafeHandle() : base(IntPtr.Zero, true) {}

        public override bool IsInvalid
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            SmartcardErrorCode result = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardDisconnect(this.handle, CardAction.UNPOWER);
            return result == SmartcardErrorCode.MCARD_S_SUCCESS;
        }
    }
}
