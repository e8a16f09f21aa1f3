/*
 * Wraps a smart card context handle so that it is released through SCardReleaseContext when
 * disposed or finalized. The handle starts at IntPtr.Zero, which IsInvalid treats as invalid, so
 * SafeHandle skips the release until a real handle is set.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace LorraZo.ChipCard.Service
{
    /// <summary>
    /// Used by unmanaged resoures (the chip card reader)
    /// </summary>
    sealed internal class SmartcardSafeContext : SafeHandle
    {
        public SmartcardSafeContext()
            : base(IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid
        {
            [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            SmartcardErrorCode result = (SmartcardErrorCode)UnsafeWinscardMethods.SCardReleaseContext(this.handle);
            // Release counts as successful only when the result code is NONE.
            return (result == SmartcardErrorCode.NONE);
        }
    }
}
