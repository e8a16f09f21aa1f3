/*
 * Declares the native memory-card reader functions. A context is initialized from a smart-card
 * context, a card handle is obtained by connecting, memory is read and written through that
 * handle, and both are released by disconnect and shutdown. Every call returns a uint status code,
 * and SetLastError lets callers read the Win32 error afterwards through Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

using LorraZo.Common.ByteManipulation;

namespace LorraZo.ChipCard.Service
{
	/// <summary>
	/// Native entry points of the memory card reader library.
	/// </summary>
	internal sealed class UnsafeMCardAPIMethods
	{
        [DllImport("mcscm.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern uint MCardInitialize(SmartcardSafeContext ScardContext, IntPtr ReaderName, ref MemorycardSafeContext McardContext, ref uint DllVersion);

        [DllImport("mcscm.dll", SetLastError = true)]
        internal static extern uint MCardShutdown(IntPtr McardContext);

        [DllImport("mcscm.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern uint MCardConnect(MemorycardSafeContext McardContext, ConnectMode Mode, MCardType Card, ref MemorycardSafeHandle McardHandle);

        [DllImport("mcscm.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern uint MCardDisconnect(IntPtr McardHandle, CardAction Action);

        [DllImport("mcscm.dll", SetLastError = true)]
        internal static extern uint MCardGetAttrib(MemorycardSafeHandle McardHandle, MCardAttribID AttribId, byte[] pbAttr, ref uint pcbAttrLen);

        [DllImport("mcscm.dll", SetLastError = true)]
        internal static extern uint MCardSetAttrib(MemorycardSafeHandle McardHandle, MCardAttribID AttribId, byte[] pbAttr, uint pcbAttrLen);

        /// <summary>
        /// The library name differs from the declarations above only in case; Windows resolves both
        /// names to the same file.
        /// </summary>
        [DllImport("MCSCM.dll", SetLastError = true)]
        internal static extern uint MCardReadMemory(MemorycardSafeHandle McardHandle, byte bMemZone, int dwOffset, byte[] pbReadBuffer, ref int pbReadLen);

        /// <summary>
        /// The byte count for zone bMemZone at dwOffset is passed by reference, so the native side
        /// can update it.
        /// </summary>
        [DllImport("MCSCM.dll", SetLastError = true)]
        internal static extern uint MCardWriteMemory(MemorycardSafeHandle McardHandle, byte bMemZone, int dwOffset, byte[] pbWriteBuffer, ref int pbWriteLen);

        /// <summary>
        /// The card state actually reached comes back through the out parameter, separately from
        /// the uint status code.
        /// </summary>
        [DllImport("MCSCM.dll", SetLastError = true)]
        internal static extern uint MCardWaitForCardState(MemorycardSafeContext McardContext, CardState dwExpectedCardState, out CardState pdwActualCardState, uint dwTimeOut);
	}
}
