/*
 * Wraps a card reader context handle in a SafeHandle so the runtime releases it: ReleaseHandle
 * passes the raw handle to MCardShutdown and reports success only when the result is
 * SmartcardErrorCode.NONE.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace LorraZo.ChipCard.Service
{
    /// <summary>
    /// Class to handle the calls with MCard.dll
    /// </summary>
    internal sealed class MemorycardSafeContext : SafeHandle
    {
        #region Construction

        /// <summary>
        /// Starts at IntPtr.Zero, which IsInvalid treats as no context, so ReleaseHandle is never
        /// called until a real handle has been set.
        /// </summary>
        public MemorycardSafeContext() : base(IntPtr.Zero, true) {}

        #endregion

        #region Properties

        public override bool IsInvalid
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get { return handle == System.IntPtr.Zero; }
        }

        #endregion

        #region Methods
        protected override bool ReleaseHandle()
        {
            SmartcardErrorCode result = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardShutdown(this.handle);
            return result == SmartcardErrorCode.NONE;
        }
        #endregion
    }
}
