/*
 * Declares the WinSCard entry points used to open a resource manager context, list readers, wait
 * for card state changes, connect to a card and disconnect from it, plus a SafeHandle wrapper for
 * card connections. A context from SCardEstablishContext is passed to the listing, waiting and
 * connecting calls, so it must exist before any of them. SCardConnect then fills a
 * SmartcardSafeHandle through its ref parameter. Every call returns a uint status that callers
 * cast to SmartcardErrorCode. When the connection handle is released, the wrapper calls
 * SCardDisconnect itself, so the handle's lifetime decides when the card connection ends.
 */
using System;
using System.Runtime.InteropServices;

namespace LorraZo.ChipCard.Service
{
	internal sealed class UnsafeWinscardMethods
	{
		/// <summary>
		/// Establish resource manager context within which independent database operations may be performed.
		/// </summary>
		/// <param name="Scope">Scope of the establish context request.</param>
		/// <param name="Reserved1">Reserved.</param>
		/// <param name="Reserved2">Reserved.</param>
		/// <param name="ScardContext">Resulting context.</param>
		/// <returns>Error code.</returns>
		[DllImport("WINSCARD.DLL", CharSet=CharSet.Unicode, SetLastError=true)]
		internal extern static uint SCardEstablishContext(
			ScopeOption Scope,
			IntPtr Reserved1,
			IntPtr Reserved2,
			ref SmartcardSafeContext ScardContext
			);


		/// <summary>
		/// Close an established resource manager context.
		/// </summary>
		/// <param name="ScardContext">The context to close.</param>
		/// <returns>Error Code.</returns>
		[DllImport("WINSCARD.DLL", CharSet=CharSet.Unicode, SetLastError=true)]
		internal extern static uint SCardReleaseContext(
			IntPtr ScardContext
			);


		/// <summary>
		/// Return a multi-string that lists the card readers in the supplied list of reader groups.
		/// </summary>
		/// <param name="ScardContext">The context.</param>
		/// <param name="Groups">List of group names.</param>
		/// <param name="Readers">Readers.</param>
		/// <param name="Size">Length of the Readers[] array.</param>
		/// <returns>Error code.</returns>
		/// <remarks>
		/// The native side writes the names into the caller's string buffer, so both strings are
		/// LPWStr: with CharSet.Unicode that is what LPTStr means on Windows, while Mono on Linux
		/// would take LPTStr as a UTF-8 copy and the names would never come back.
		/// </remarks>
		[DllImport("WINSCARD.DLL", CharSet=CharSet.Unicode, SetLastError=true)]
		internal extern static uint SCardListReaders(
			SmartcardSafeContext ScardContext,
			[MarshalAs(UnmanagedType.LPWStr)] string Groups,
			[MarshalAs(UnmanagedType.LPWStr)] string Readers,
			ref int Size
			);

		
		/// <summary>
		/// Block execution until the current availability of the cards in a specified set changes.
		/// </summary>
		/// <param name="ScardContext">Context.</param>
		/// <param name="Timeout">Zero or a positive value representing the number of milliseconds</param>
		/// <param name="States">Reader states</param>
		/// <param name="Count">Number of states.</param>
		/// <returns>Error code.</returns>
		[DllImport("WINSCARD.DLL", CharSet=CharSet.Unicode, SetLastError=true)]
		internal extern static uint SCardGetStatusChange(
			[Out] [In] SmartcardSafeContext ScardContext, 
			[Out] [In] uint Timeout,
			[Out] [In] ReaderState[] States,
			[Out] [In] uint Count
			);


		/// <summary>
		/// Establish a connection between the calling at Application and a smart card contained by a specific Reader.
		/// If no card exists in the specified Reader, an error is returned.
		/// </summary>
		/// <param name="ScardContext">Context to use.</param>
		/// <param name="ReaderName">Name of the reader to use.</param>
		/// <param name="Share">Share mode.</param>
		/// <param name="PreferredProtocol">Transmission protocol.</param>
		/// <param name="ScardHandle">ScardHandle</param>
		/// <param name="ActiveProtocol">Active transmission protocol.</param>
		/// <returns>Error code.</returns>
		[DllImport("WINSCARD.DLL", CharSet=CharSet.Ansi, SetLastError=true)]
		internal extern static uint SCardConnect(
			SmartcardSafeContext ScardContext, 
			[MarshalAs(UnmanagedType.SysInt)] IntPtr ReaderName,
			ShareMode Share,
			ProtocolOption PreferredProtocol,
			ref SmartcardSafeHandle ScardHandle,
			ref uint ActiveProtocol
			);


		/// <summary>
		/// Terminates a connection made through Smartcard.SCardConnect(...).
		/// </summary>
		/// <param name="ScardHandle">Connection made from calling Smartcard.SCardConnect(...).</param>
		/// <param name="Action">Action to take on the reader that was closed.</param>
		/// <returns>Error code.</returns>
		[DllImport("WINSCARD.DLL", CharSet=CharSet.Auto, SetLastError=true)]
		internal extern static uint SCardDisconnect(
			IntPtr ScardHandle, 
			CardAction Action
			);
	}

	/// <summary>
	/// Owns one card connection handle, where zero means not connected. SafeHandle runs
	/// ReleaseHandle at most once for a valid handle, either on Dispose or on finalization.
	/// </summary>
	internal sealed class SmartcardSafeHandle : SafeHandle
	{
		/// <summary>
		/// Starts with IntPtr.Zero and ownsHandle set to true, so the runtime releases it only
		/// after SCardConnect has written a non-zero value through its ref parameter.
		/// </summary>
		public SmartcardSafeHandle()
			: base(IntPtr.Zero, true)
		{ }

		/// <summary>
		/// Check to see if the handle is valid. This is just a simple check against 
		/// the pointer being NULL.
		/// </summary>
		public override bool IsInvalid
		{
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]
			get
			{
				// Zero is the only invalid value here. Any other value, including -1, counts as a
				// live connection and will be passed to SCardDisconnect.
				return (handle == IntPtr.Zero);
			}
		}

		/// <summary>
		/// This is our release function. We have to implement this function because 
		/// the <see cref="SafeHandle"/> base class is abstract and the ReleaseHandle
		/// method is an abstract member of that class.
		/// </summary>
		/// <returns>True if the handle is release, otherwise false.</returns>
		protected override bool ReleaseHandle()
		{
			// Disconnects with the UNPOWER action, so closing the handle also asks the reader to
			// power the card down. The raw handle field is passed, not the wrapper.
			SmartcardErrorCode val = (SmartcardErrorCode)UnsafeWinscardMethods.SCardDisconnect(handle, CardAction.UNPOWER);
			
			// Any status other than NONE reports a failed release to the runtime. SafeHandle does
			// not retry, so the handle counts as closed either way.
			if(val == SmartcardErrorCode.NONE)
				return true;
			else
				return false;
		}
	}
}
