/*
 * The PC/SC (WinSCard) values the declarations in UnsafeWinscardMethods pass and return: the status
 * codes, the context scope, the share mode and protocols of SCardConnect, the disposition of
 * SCardDisconnect, the reader/card state flags and the SCARD_READERSTATE record. The numbers are
 * those of winscard.h / winerror.h. The memory card driver (mcscm.dll) reports its results in the
 * same uint status space, so its MCARD_* codes sit in SmartcardErrorCode too.
 */
using System;
using System.Runtime.InteropServices;

namespace LorraZo.ChipCard.Service
{
    /// <summary>
    /// Status code of every WinSCard and MCard call, cast from and to the native uint. NONE,
    /// SCARD_S_SUCCESS and MCARD_S_SUCCESS are the same success value 0.
    /// </summary>
    public enum SmartcardErrorCode : uint
    {
        NONE = 0x00000000,
        SCARD_S_SUCCESS = NONE,

        SCARD_F_INTERNAL_ERROR = 0x80100001,
        SCARD_E_CANCELLED = 0x80100002,
        SCARD_E_INVALID_HANDLE = 0x80100003,
        SCARD_E_INVALID_PARAMETER = 0x80100004,
        SCARD_E_INVALID_TARGET = 0x80100005,
        SCARD_E_NO_MEMORY = 0x80100006,
        SCARD_F_WAITED_TOO_LONG = 0x80100007,
        SCARD_E_INSUFFICIENT_BUFFER = 0x80100008,
        SCARD_E_UNKNOWN_READER = 0x80100009,
        /// <summary>
        /// The name ChipcardBase.SCardConnect tests for.
        /// </summary>
        SCARD_UNKNOWN_READER = SCARD_E_UNKNOWN_READER,
        SCARD_E_TIMEOUT = 0x8010000A,
        SCARD_E_SHARING_VIOLATION = 0x8010000B,
        SCARD_E_NO_SMARTCARD = 0x8010000C,
        SCARD_E_UNKNOWN_CARD = 0x8010000D,
        SCARD_E_CANT_DISPOSE = 0x8010000E,
        SCARD_E_PROTO_MISMATCH = 0x8010000F,
        SCARD_E_NOT_READY = 0x80100010,
        SCARD_E_INVALID_VALUE = 0x80100011,
        SCARD_E_SYSTEM_CANCELLED = 0x80100012,
        SCARD_F_COMM_ERROR = 0x80100013,
        SCARD_F_UNKNOWN_ERROR = 0x80100014,
        SCARD_E_INVALID_ATR = 0x80100015,
        SCARD_E_NOT_TRANSACTED = 0x80100016,
        SCARD_E_READER_UNAVAILABLE = 0x80100017,
        SCARD_P_SHUTDOWN = 0x80100018,
        SCARD_E_PCI_TOO_SMALL = 0x80100019,
        SCARD_E_READER_UNSUPPORTED = 0x8010001A,
        SCARD_E_DUPLICATE_READER = 0x8010001B,
        SCARD_E_CARD_UNSUPPORTED = 0x8010001C,
        SCARD_E_NO_SERVICE = 0x8010001D,
        SCARD_E_SERVICE_STOPPED = 0x8010001E,
        SCARD_E_UNEXPECTED = 0x8010001F,
        SCARD_E_NO_READERS_AVAILABLE = 0x8010002E,
        SCARD_W_UNSUPPORTED_CARD = 0x80100065,
        SCARD_W_UNRESPONSIVE_CARD = 0x80100066,
        SCARD_W_UNPOWERED_CARD = 0x80100067,
        SCARD_W_RESET_CARD = 0x80100068,
        SCARD_W_REMOVED_CARD = 0x80100069,

        // Memory card driver (MCard API). It reuses the PC/SC numbers for the conditions they
        // share; the stand-in in stubs/chipcard returns exactly these.
        MCARD_S_SUCCESS = NONE,
        MCARD_E_INTERNAL_ERROR = SCARD_F_INTERNAL_ERROR,
        MCARD_E_INVALID_HANDLE = SCARD_E_INVALID_HANDLE,
        MCARD_E_INVALID_PARAMETER = SCARD_E_INVALID_PARAMETER,
        MCARD_E_BUFFER_TOO_SMALL = SCARD_E_INSUFFICIENT_BUFFER,
        MCARD_E_UNKNOWN_READER = SCARD_E_UNKNOWN_READER,
        MCARD_E_TIMEOUT = SCARD_E_TIMEOUT,
        MCARD_E_NO_CARD = SCARD_E_NO_SMARTCARD,
        MCARD_E_UNKNOWN_CARD = SCARD_E_UNKNOWN_CARD,
        MCARD_E_INVALID_MEMORY_RANGE = SCARD_E_INVALID_VALUE,
        MCARD_E_CARD_READ_ERROR = SCARD_F_COMM_ERROR,
        MCARD_W_REMOVED_CARD = SCARD_W_REMOVED_CARD
    }

    /// <summary>
    /// SCARD_SCOPE_* of SCardEstablishContext.
    /// </summary>
    public enum ScopeOption : uint
    {
        User = 0,
        Terminal = 1,
        System = 2
    }

    /// <summary>
    /// SCARD_SHARE_* of SCardConnect.
    /// </summary>
    public enum ShareMode : uint
    {
        Exclusive = 1,
        Shared = 2,
        Direct = 3
    }

    /// <summary>
    /// SCARD_PROTOCOL_* of SCardConnect.
    /// </summary>
    [Flags]
    public enum ProtocolOption : uint
    {
        Undefined = 0x00000000,
        ProtocolT0 = 0x00000001,
        ProtocolT1 = 0x00000002,
        ProtocolRaw = 0x00010000,
        ProtocolAny = ProtocolT0 | ProtocolT1
    }

    /// <summary>
    /// SCARD_*_CARD disposition of SCardDisconnect and MCardDisconnect.
    /// </summary>
    public enum CardAction : uint
    {
        LEAVE = 0,
        RESET = 1,
        UNPOWER = 2,
        EJECT = 3
    }

    /// <summary>
    /// SCARD_STATE_* flags, used by SCardGetStatusChange and MCardWaitForCardState. ChipcardBase
    /// tests PRESENT and EMPTY with a mask.
    /// </summary>
    [Flags]
    public enum CardState : uint
    {
        UNAWARE = 0x00000000,
        IGNORE = 0x00000001,
        CHANGED = 0x00000002,
        UNKNOWN = 0x00000004,
        UNAVAILABLE = 0x00000008,
        EMPTY = 0x00000010,
        PRESENT = 0x00000020,
        ATRMATCH = 0x00000040,
        EXCLUSIVE = 0x00000080,
        INUSE = 0x00000100,
        MUTE = 0x00000200,
        UNPOWERED = 0x00000400
    }

    /// <summary>
    /// SCARD_READERSTATEW, the element of the array SCardGetStatusChange fills. ChipcardBase keeps
    /// the selected reader's name in Reader.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ReaderState
    {
        private const int ATR_SIZE = 36;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Reader;
        public IntPtr UserData;
        public CardState CurrentState;
        public CardState EventState;
        public uint AtrLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ATR_SIZE)]
        public byte[] Atr;
    }
}
