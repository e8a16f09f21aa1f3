/*
 * Manages one memory card through a PC/SC reader: it opens a WinSCard context, lists readers, and
 * loads one of two MCard driver DLLs per reader until one initialises, then opens a card
 * connection on demand for block reads, verified writes and attribute calls. The four native
 * contexts and handles sit in fields that are disposed and rebuilt by the connect methods, and
 * each native call runs under one static lock shared by every instance in the process. A
 * background thread polls the card state and broadcasts insert and remove messages. Every failure
 * path sets either the reader status or the card status for the subclass to read.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using LorraZo.Common;
using LorraZo.Common.Logging;
using LorraZo.Common.ByteManipulation;
using LorraZo.Controller;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.ChipCard.Service;
using System.Runtime.InteropServices;

namespace LorraZo.ChipCard.Business
{
    /// <summary>
    /// Base Class for ChipCard Reading
    /// </summary>
    public abstract class ChipcardBase : IDisposable
    {
        /// <summary>
        /// Largest number of bytes asked of the driver in one MCardReadMemory call; longer reads
        /// are split into chunks of this size.
        /// </summary>
        private const int MAX_READ_SIZE = 250;
        /// <summary>
        /// Timeout passed to MCardWaitForCardState on each pass of the detection loop.
        /// </summary>
        protected const uint WAIT_TIME = 250;

        //Member Variables
        private LogFile CCLog;

        /// <summary>
        /// PC/SC context. SCardEstablishContext disposes and recreates it, and
        /// SCardDisconnectAndRelease disposes it.
        /// </summary>
        private SmartcardSafeContext _scardContext;
        /// <summary>
        /// PC/SC card handle. It is used only while ListReaders tests reader names and is disposed
        /// right after each test.
        /// </summary>
        private SmartcardSafeHandle _scardHandle;
        /// <summary>
        /// MCard context for the selected reader. MCardInitialize creates it, and the detection
        /// thread waits on it.
        /// </summary>
        private MemorycardSafeContext _mcardContext;
        /// <summary>
        /// MCard handle to the card. MCardConnect rebuilds it, and the read, write and attribute
        /// methods connect lazily when it is missing or invalid.
        /// </summary>
        private MemorycardSafeHandle _mcardHandle;
        /// <summary>
        /// Overwritten by every native call. Each check reads it right after the call, so no other
        /// native call may run between the call and its check.
        /// </summary>
        private SmartcardErrorCode _lastErrorCode;
        /// <summary>
        /// Reader-level status. It is set on failures of the context, the reader list, the driver
        /// load and MCardInitialize, and set to SUCCESS only when a reader initialises.
        /// </summary>
        protected ErrorCodeTransferModule _CCReaderStatus;
        /// <summary>
        /// Card-level status. It is set by the connect, read, write and attribute methods to say
        /// why they returned false.
        /// </summary>
        protected ErrorCodeTransferModule _CCCardStatus;

        /// <summary>
        /// Holds the reader name chosen by InitialiseReader. MCardInitialize reads that name, so a
        /// reader must be selected before it is called.
        /// </summary>
        private ReaderState _readerState;
        
        /// <summary>
        /// Static, so calls into the native libraries are serialised across every instance in the
        /// process, including the detection thread.
        /// </summary>
        protected static readonly object _mcardLocker = new object();

        //Thread
        protected Thread m_thread;

        ////If external set 'TRUE' running detection of card: Insert & Remove
        protected bool m_bRunCardDetection = true;

        /// <summary>
        /// Chipcard base constructor.
        /// Sets up the log file and the initial reader and card status.
        /// </summary>
        public ChipcardBase(){

            // All reader selection and driver-load messages go to this log.
            this.CCLog = LorraZo.Controller.Logger.CCLogFile;

            // Both statuses hold the enum's default value until a call sets them.
            this._CCReaderStatus = default(ErrorCodeTransferModule);
            this._CCCardStatus = default(ErrorCodeTransferModule);
        }

        //Destructor
        ~ChipcardBase()
        {
            // The detection thread is stopped first, because it uses the MCard context that the
            // next two calls dispose.
            StopCardEvents();

            MCardDisconnectAndShutdown();

            SCardDisconnectAndRelease();
        }

        /// <summary>
        /// The detection thread is restarted even when no reader initialised. On failure the caller
        /// gets the reader status left by the last failed step.
        /// </summary>
        protected ErrorCodeTransferModule Initialise()
        {
            // The old detection thread is stopped first, because it uses the MCard context that
            // InitialiseReader disposes, and StartCardEvents does nothing while a thread exists.
            StopCardEvents();

            bool bReaderInitialised = InitialiseReader();

            StartCardEvents();

            if (bReaderInitialised == false)
                return _CCReaderStatus;

            return ErrorCodeTransferModule.SUCCESS;
        }

        /// <summary>
        /// Reader initialise
        /// </summary>
        /// <returns></returns>
        protected bool InitialiseReader()
        {
            //Ensure current reader Connection is terminated.
            MCardDisconnectAndShutdown();
            // Both layers are torn down so the new context and MCard context start fresh. This
            // also drops the card handle.
            SCardDisconnectAndRelease();

            //Setup context & Validate responses
            if (SCardEstablishContext(ScopeOption.User) == false)
                return false;

            // Only names that passed an SCardConnect test are listed. A null result means the
            // context or list call failed, or no reader passed.
            List<string> readers = ListReaders();

            // The reader status has already been set by ListReaders or SCardEstablishContext.
            if (readers == null || readers.Count == 0)
                return false;

            //Query reader: CHIPDRIVE_REGO_* OR MCSCM???
            this._readerState = new ReaderState();
            // Both branches try names in list order and keep the first whose driver loads and
            // MCardInitialize succeeds. If none succeeds, _readerState.Reader is left holding the
            // last name tried.
            if (readers.Count == 1)
            {
                _readerState.Reader = readers[0];

                if (TryToInitialiseReader(this._readerState.Reader))
                {
                    CCLog.LogDate("Selected reader: " + this._readerState.Reader);
                    return true;
                }
            }
            else
            {
                foreach (string readerName in readers)
                {
                    _readerState.Reader = readerName;
                    if (TryToInitialiseReader(_readerState.Reader))
                    {
                        CCLog.LogDate("Selected reader: " + this._readerState.Reader);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the driver DLL that matches the reader name from the assembly directory, then
        /// initialises the MCard context for _readerState.Reader. It returns true only when
        /// MCardInitialize succeeds.
        /// </summary>
        private bool TryToInitialiseReader(string readerName){

            //Configure our DLL: File path
            IntPtr hLibrary;
            string dllFileName;

            // The driver DLL is chosen by a substring of the reader name; every other reader gets
            // the second DLL.
            if (readerName.Contains("CHIPDRIVE")) //CHIPDRIVE_REGO_READER_SELECT  WGX-REGO-READER(1)
                dllFileName = "MCCHIPDR.dll";
            else
                dllFileName = "MCSCM.dll";

            // With no assembly directory the DLL path cannot be built, so this is reported as a
            // configuration error.
            if(GlobalSettings.AssemblyDirectory == string.Empty){
                _CCReaderStatus = ErrorCodeTransferModule.E_MCARD_DLL_NOT_FOUND;
                return false;
            }
            string dllPath = GlobalSettings.AssemblyDirectory + @"\" + dllFileName; //Check Path.

            // The returned library handle is only tested for zero; it is neither stored nor freed
            // here.
            hLibrary = UnsafeNativeMethods.LoadLibrary(dllPath);

            // The Win32 error code and its system message are logged before the configuration
            // status is set.
            if (hLibrary == IntPtr.Zero)
            {
                CCLog.LogDate("ERROR: '" + dllFileName + "' was NOT loaded.");
                int errorCode = Marshal.GetLastWin32Error();
                var errorMessage = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;
                CCLog.LogDate("MCSCM error !!! errorCode=" + errorCode + ", errorMessage=" + errorMessage);
                _CCReaderStatus = ErrorCodeTransferModule.E_MCARD_DLL_NOT_FOUND;
                return false;
            }

            //Connect to the Transfer Module
            bool bCardStatus = MCardInitialize();
            
            //NB: If not connect, leave context open. Retry
            if (bCardStatus == true)
                _CCReaderStatus = ErrorCodeTransferModule.SUCCESS;

            // On failure the reader status was set to E_TM_CARDNOTCONNECTED by MCardInitialize,
            // and the context stays open for another attempt.
            return bCardStatus;
        }

        /// <summary>
        /// During application deployment, there exists significant cacheing issues - therefore, when
        /// we receive a message, re-initialise. Previously called from various inheritors ('OnMSG_MCARD_INTERNAL_ERROR()');
        /// </summary>
        protected void OnMSG_MCARD_INTERNAL_ERROR(){

            //Ensure readers are set up
            InitialiseReader();
        }

        /// <summary>
        /// Sets up the smart card context.
        /// Always call SCardReleaseContext when you are finished. No arguments.  Returns SCARD_S_SUCCESS
        /// if successful, or a platform-dependent value if not successful.
        /// A global variable should be used to store a Context so that it can
        /// be called when using any of the Transfer Module Smart Card calls.
        /// </summary>
        private bool SCardEstablishContext(ScopeOption scope)
        {
            // Any earlier context is disposed, so each call leaves exactly one context in the
            // field.
            if (_scardContext != null)
            {
                _scardContext.Dispose();
                _scardContext = null;
            }
            _scardContext = new SmartcardSafeContext();

            //Locking global to all application instances, as the USB/Linux implemenation does not always respond as quickly as Win/Omni
            lock (_mcardLocker) 
            {
                // The native call fills _scardContext by reference. It is made inside the shared
                // lock like every other native call.
                _lastErrorCode = (SmartcardErrorCode) UnsafeWinscardMethods.SCardEstablishContext(scope,
                                                                                                IntPtr.Zero,
                                                                                                IntPtr.Zero,
                                                                                                ref _scardContext);
            }

            // Any non-success code marks the reader as not responding and leaves an invalid
            // context in the field.
            if(_lastErrorCode != SmartcardErrorCode.SCARD_S_SUCCESS){
                _CCReaderStatus = ErrorCodeTransferModule.E_PCSC_RES_MGR;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches for readers. The maximum number of readers searched for is depenedent on the call for SmartcardList.
        /// Typically returns up to 255 readers.    
        /// </summary>
        /// <returns>Null if the call to SCardListReaders failed, otherwise a list of the readers present</returns>
        protected List<string> ListReaders()
        {
            // A context is made lazily if there is none or the current one is invalid. Failure
            // returns null with the reader status already set.
            if (!HasSCardContext && !SCardEstablishContext(ScopeOption.User))
                return null;

            // Two-call pattern: the first call passes a null buffer and gets back the needed
            // length in characters, and the second fills a buffer of that length.
            int pcchReaders = 0;

            //Gain length of readers string
            lock (_mcardLocker)
            {
                _lastErrorCode = (SmartcardErrorCode)UnsafeWinscardMethods.SCardListReaders(_scardContext,
                                                                                              null,
                                                                                              null,
                                                                                              ref pcchReaders);
            }

            if(_lastErrorCode != SmartcardErrorCode.SCARD_S_SUCCESS){
                _CCReaderStatus = ErrorCodeTransferModule.E_NO_READERS;
                return null;
            }

            //Retrieve all readers
            string mszReaders = new string('\0', pcchReaders); //Create string with nulls
            
            // The string was pre-filled with nulls at the reported length, so the native call can
            // write the reader names into it.
            lock (_mcardLocker)
            {
                _lastErrorCode = (SmartcardErrorCode)UnsafeWinscardMethods.SCardListReaders(_scardContext,
                                                                                            null,
                                                                                            mszReaders,
                                                                                            ref pcchReaders);
            }

            if (_lastErrorCode != SmartcardErrorCode.SCARD_S_SUCCESS)
            {
                // A failure at the fill step is reported exactly like a failure at the length
                // step.
                _CCReaderStatus = ErrorCodeTransferModule.E_NO_READERS;
                return null;
            }

            // Populate the readers collection.
            List<string> lstReaders = new List<string>();
            // The buffer holds null-separated names ending in an extra null. For example,
            // "A\0B\0\0" builds "A", adds it at the first null, builds "B", adds it at the second,
            // and skips the last null because the name is empty.
            string readerName = string.Empty;
            for (int i = 0; i < mszReaders.Length; i++)
            {

                // Separating chars are '\0', so if we hit a null and we have
                // an actual reader string, we have found a reader in the list.
                if (mszReaders[i] == 0)
                {
                    if (readerName.Length > 0)
                    {
                        // A reader is kept only if SCardConnect accepts it. The test handle is
                        // disposed straight away so that none stays open between names.
                        if (SCardConnect(readerName)) //Validate Smart Card readers
                            lstReaders.Add(readerName);

                        if (_scardHandle != null)
                        {
                            _scardHandle.Dispose();
                            _scardHandle = null;
                        }

                        //Reset reader name for next string.
                        readerName = string.Empty;
                    }

                    continue;
                }

                // Otherwise, this is a character in the this reader name
                // that we are building.
                readerName += new String(mszReaders[i], 1);
            }

            // An empty result is turned into null, so callers only need to check null or count.
            if (lstReaders.Count == 0)
            {
                _CCReaderStatus = ErrorCodeTransferModule.E_NO_READERS;
                return null;
            }
            return lstReaders;
        }

        /// <summary>
        /// Communication channel is opened with a card reader.
        /// </summary>
        protected bool SCardConnect(string readerName)
        {
            // Needs a PC/SC context and makes one if there is none.
            if (!HasSCardContext && !SCardEstablishContext(ScopeOption.User))
                return false;

            if (_scardHandle != null)
            {
                _scardHandle.Dispose();
                _scardHandle = null;
            }
            _scardHandle = new SmartcardSafeHandle();

            // The name is passed as a pointer to an ANSI copy in unmanaged memory, which is freed
            // right after the call.
            IntPtr rdrName = Marshal.StringToHGlobalAnsi(readerName);
            
            uint activeProtocol = 0;
            lock (_mcardLocker) 
            {
                _lastErrorCode = (SmartcardErrorCode)UnsafeWinscardMethods.SCardConnect(_scardContext,
                                                                                    rdrName,
                                                                                    ShareMode.Shared,
                                                                                    ProtocolOption.ProtocolAny,
                                                                                    ref _scardHandle,
                                                                                    ref activeProtocol);
            }
            Marshal.FreeHGlobal(rdrName);

            // Only SCARD_UNKNOWN_READER counts as failure here; success and every other code
            // return true.
            if (_lastErrorCode == SmartcardErrorCode.SCARD_UNKNOWN_READER)
                return false;

            return true;
        }

        /// <summary>
        /// Initialises the card information for use with all repsonse functions
        /// </summary>
        protected bool MCardInitialize()
        {
            // MCardInitialize needs a valid PC/SC context, because it is built on top of it.
            if (!HasSCardContext && !SCardEstablishContext(ScopeOption.User))
                return false;

            if (_mcardContext != null)
            {
                _mcardContext.Dispose();
                _mcardContext = null;
            }
            // The old MCard context is disposed first, so a re-initialise never leaves two
            // contexts open.
            _mcardContext = new MemorycardSafeContext();

            uint dllVersion = 0;
            // Takes the reader name from _readerState, which InitialiseReader sets before
            // TryToInitialiseReader calls this.
            IntPtr rdrName = Marshal.StringToHGlobalAnsi(_readerState.Reader);

            lock (_mcardLocker)
            {
                _lastErrorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardInitialize(_scardContext,
                                                                                   rdrName,
                                                                                   ref _mcardContext,
                                                                                   ref dllVersion);
            }

            Marshal.FreeHGlobal(rdrName);


            // Failure marks the reader status as card-not-connected and leaves the new MCard
            // context invalid.
            if (_lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
            {
                _CCReaderStatus = ErrorCodeTransferModule.E_MCARD_INIT;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Card is connected to the specified reader as type MCARDTYPE_AT24C16SC.
        /// Called for each Module response if IsValid() is false.
        /// </summary>
        protected bool MCardConnect()
        {
            // Needs MCardInitialize to have succeeded. Without a valid MCard context it fails
            // without setting any status.
            if (!HasMCardContext)
                return false;

            // Establish a connection to a Mem Card on the reader (task 3) using the MCard API
            if (_mcardHandle != null)
            {
                _mcardHandle.Dispose();
                _mcardHandle = null;
            }
            // Each call disposes the old card handle and opens a new one, so a connection is never
            // reused across calls to this method.
            _mcardHandle = new MemorycardSafeHandle();

            lock(_mcardLocker)
            {
                // Connects in forced mode as the fixed card type named here, whatever card is
                // actually inserted.
                _lastErrorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardConnect(_mcardContext,
                    ConnectMode.FORCED_MODE,
                    MCardType.MCARDTYPE_AT24C16SC,
                    ref _mcardHandle);
            }

            // A removed card gets its own status, so callers can tell it apart from a card that
            // does not respond.
            if (_lastErrorCode == SmartcardErrorCode.MCARD_W_REMOVED_CARD)
            {
                _CCCardStatus = ErrorCodeTransferModule.E_NO_MCARD;
                return false;
            }

            if (_lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
            {
                _CCCardStatus = ErrorCodeTransferModule.E_MCARD_CONNECT;
                return false;
            }

            // Only a successful connect resets the card status to SUCCESS.
            _CCCardStatus = ErrorCodeTransferModule.SUCCESS;
            return true;
        }

        /// <summary>
        /// Reads readLength bytes from CCBufOffset in zone 0 into a new buffer. Before reading, it
        /// writes a one-byte marker at address 2046. It returns false on any card error, and also
        /// when the data read is all 0xFF, so that a blank card and a card with an unfinished write
        /// are kept apart.
        /// </summary>
        protected bool MCardReadMemory(int CCBufOffset, int readLength, out byte[] readBuffer)
        {
            // Allocated before any check, so the out buffer is always set, even on failure.
            readBuffer = new byte[readLength];

            if (!HasMCardHandle && !MCardConnect())
                return false;

            byte bMemZone = 0;
            int writeLength = 1;
            byte[] writeBuffer = new byte[1] { 0xbf };

            //First - Write a marker byte to the last tag offset address
            if (writeLength > 0)
            {
                lock (_mcardLocker)
                {
                    // Writes the one-byte marker at address 2046. writeLength is passed by
                    // reference, so the driver may change it, and that value is also the length of
                    // the marker read-back below.
                    _lastErrorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardWriteMemory(_mcardHandle, bMemZone, 2046, writeBuffer, ref writeLength);
                }
            }

            // If the marker cannot be written, no read is tried and the read is reported as
            // invalid.
            if (_lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
            {
                _CCCardStatus = ErrorCodeTransferModule.E_READ_FAIL;
                return false;
            }

            // Pre-fill the read buffer with an alternating byte pattern
            ByteArrayConversion.WriteAlternatingBytesToArray(readBuffer, 0xA5, 0x5A, 4);

            //Next - Read data from Address to Address + Offset
            if (MCardReadBlockMemory(bMemZone, CCBufOffset, ref readBuffer, readLength) == false &&
                _lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
            {
                // A failed chunk read leaves a non-success code in _lastErrorCode, so the whole
                // read fails with E_TM_CARDREAD_INVALID.
                _CCCardStatus = ErrorCodeTransferModule.E_READ_FAIL;
                return false;
            }

            // Data that is all 0xFF is not returned as valid; the card is classed by what is found
            // at the marker address.
            if (ByteArrayConversion.ByteArrayFilledWithByte(readBuffer, 0xFF))
            {
                // Reads the single byte at address 2046 into readBuffer[0], overwriting the first
                // byte of the data just read. The result of this read is not checked.
                MCardReadBlockMemory(bMemZone, 2046, ref readBuffer, writeLength);

                // If the marker byte is found, all-0xFF data is reported as invalid data;
                // otherwise it is reported as not initialised. Either way the method returns
                // false.
                if (readBuffer[0] == 0xbf)
                {
                    this._CCCardStatus = ErrorCodeTransferModule.E_READ_INVALID_DATA; //All 0xFFs but incomplete transaction
                    return false;
                }
                
                this._CCCardStatus = ErrorCodeTransferModule.E_CARD_ERROR; //All 0xFFs
                return false;
            }
          

            // Success leaves the card status untouched, whatever value an earlier call put there.
            return true;
        }

        /// <summary>
        /// Read a complete memory block from smart card.
        /// The method MCardReadMemory is called several times because of the handling of
        /// read length which is threshold based.
        /// </summary>
        /// <param name="bMemZone"></param>
        /// <param name="CCBufOffset"></param>
        /// <param name="readBuffer"></param>
        /// <param name="readLength"></param>
        /// <returns></returns>
        private bool MCardReadBlockMemory(byte bMemZone, int CCBufOffset, ref byte[] readBuffer, int readLength)
        {
            // sourceIndex is where the next chunk goes in the caller's buffer, and CCBufOffset
            // moves forward by the same amount on the card.
            int sourceIndex = 0;
            byte[] readBufferPart = new byte[MAX_READ_SIZE];
            int readLengthPart;
            // For example, readLength 600 gives nLoop 2 and nLeftLengh 100: two reads of 250 bytes
            // at offsets 0 and 250, then one read of 100 bytes at offset 500.
            int nLoop = readLength / MAX_READ_SIZE;
            int nLeftLengh = readLength % MAX_READ_SIZE;

            //Call MCardReadMemory several times first
            for (int nIndex = 0; nIndex < nLoop; nIndex++)
            {
                readLengthPart = MAX_READ_SIZE;

                if (readLengthPart > 0)
                {
                    lock (_mcardLocker)
                    {
                        _lastErrorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardReadMemory(
                                                          _mcardHandle,
                                                          bMemZone,
                                                          CCBufOffset,
                                                          readBufferPart,
                                                          ref readLengthPart);
                    }
                    if (_lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
                    {
                        return false;
                    }

                    // Copies the number of bytes the driver reports in readLengthPart. If it reads
                    // less than asked, the next chunk starts at that shorter position.
                    Array.Copy(readBufferPart, 0, readBuffer, sourceIndex, readLengthPart);
                    sourceIndex += readLengthPart;
                    // Moving the card offset by the bytes actually read keeps the card address and
                    // the buffer index in step.
                    CCBufOffset += readLengthPart;
                }
            }

            //Call MCardReadMemory one last
            if (nLeftLengh > 0)
            {
                // The remainder chunk reuses the same 250-byte scratch buffer but asks for only
                // nLeftLengh bytes.
                readLengthPart = nLeftLengh;

                lock (_mcardLocker)
                {
                    _lastErrorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardReadMemory(
                                                      _mcardHandle,
                                                      bMemZone,
                                                      CCBufOffset,
                                                      readBufferPart,
                                                      ref readLengthPart);
                }

                if (_lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
                {
                    return false;
                }
                // This chunk is copied to sourceIndex as the loop left it. When readLength is
                // under 250, the loop does not run and this is the only read.
                Array.Copy(readBufferPart, 0, readBuffer, sourceIndex, readLengthPart);
            }

            return true;
        }

        /// <summary>
        /// Attempt to write buffer array to smart card at the following nBufStart: Of length nBufLen;
        /// </summary>
        protected bool MCardWriteMemory(int CCBufOffset, int writeLength, byte[] writeBuffer)
        {
            // A length of zero or less counts as success and never touches the card.
            if (writeLength <= 0)
                return true;

            if (!HasMCardHandle && !MCardConnect())
                return false;

            byte bMemZone = 0; //Ignored by MCSCM Reader Driver (0-User Memory, 1-ID Memory)
            lock (_mcardLocker)
            {
                // The driver may change writeLength through the reference. The verification below
                // reads back and compares that number of bytes.
                _lastErrorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardWriteMemory(_mcardHandle,
                                                                                        bMemZone,
                                                                                        CCBufOffset,
                                                                                        writeBuffer,
                                                                                        ref writeLength);
            }
  
            if (_lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
            {
                this._CCCardStatus = ErrorCodeTransferModule.E_WRITE_FAIL;
                return false;
            }

            //Verify the write was successful
            byte[] readBuffer = new byte[writeLength];

            // Verifies by reading the same range back through the chunked reader. A read error
            // marks the write as failed.
            if (MCardReadBlockMemory(bMemZone, CCBufOffset, ref readBuffer, writeLength) == false && 
                _lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
            {
                this._CCCardStatus = ErrorCodeTransferModule.E_WRITE_FAIL;
                return false;
            }
            
            // Compares the first writeLength bytes. Any difference means the card did not store
            // what was sent, so the write is reported as failed.
            bool readEqual = ByteArrayConversion.ByteArrayEqual(writeBuffer, readBuffer, writeLength);

            if (!readEqual){
                this._CCCardStatus = ErrorCodeTransferModule.E_WRITE_FAIL;
                return false;
            }

            return true;
        }

        protected bool MCardGetAttrib(MCardAttribID attribID, out byte[] attr, out uint pcbAttrLen)
        {
            // A fixed 30-byte buffer is given to the driver, and the length it reports comes back
            // in pcbAttrLen.
            attr = new byte[30];
            pcbAttrLen = 0;

            // Connects lazily like the memory methods. On connect failure the card status set by
            // MCardConnect remains.
            if (!HasMCardHandle && !MCardConnect())
                return false;

            lock (_mcardLocker)
            {
                _lastErrorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardGetAttrib( _mcardHandle,
                                                                                           attribID,
                                                                                           attr,
                                                                                           ref pcbAttrLen);
            }
                                  
            if (_lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
            {
                // An attribute read failure is reported with the card-read-failed status.
                _CCCardStatus = ErrorCodeTransferModule.ERROR_GET_MCARD_ATTRIB;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Passes the caller's buffer and length to the driver unchanged. It needs a card handle
        /// and connects if there is none.
        /// </summary>
        protected bool MCardSetAttrib(MCardAttribID attribID, byte[] attr, uint pcbAttrLen)
        {
            if (!HasMCardHandle && !MCardConnect())
                return false;

            lock (_mcardLocker)
            {
                _lastErrorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardSetAttrib(_mcardHandle,
                                                                                          attribID,
                                                                                          attr,
                                                                                          pcbAttrLen);
            }

            if (_lastErrorCode != SmartcardErrorCode.MCARD_S_SUCCESS)
            {
                // An attribute write failure has its own status, separate from the memory write
                // status.
                _CCCardStatus = ErrorCodeTransferModule.ERROR_SET_MCARD_ATTRIB;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Boolean check for validity of memory card. True if handle is good, false otherwise
        /// </summary>
        protected bool IsMCardValid()
        {
            // MCardConnect is always called, so any existing card handle is dropped and reopened
            // before the probe.
            if (!MCardConnect())
                return false;

            MCardAttribID attribID = MCardAttribID.Features;
            byte[] attrResult;
            uint attrLength;

            // The card counts as valid if its Features attribute can be read; the attribute bytes
            // themselves are not looked at.
            if (!MCardGetAttrib(attribID, out attrResult, out attrLength))
                return false;

            return true;
        }

        /// <summary>
        /// Disconnects the reader smart card context
        /// </summary>
        protected void SCardDisconnectAndRelease()
        {
            // Disposes the context and the card handle under the shared lock, so no native call on
            // another thread can run while they go away.
            lock (_mcardLocker)
            {
                if (_scardContext != null)
                {
                    _scardContext.Dispose();
                    _scardContext = null;
                }
                if (_scardHandle != null)
                {
                    _scardHandle.Dispose();
                    _scardHandle = null;
                }
            }
        }

        /// <summary>
        /// Drops only the card handle. The MCard context stays, so MCardConnect can open a new
        /// connection without re-initialising the reader.
        /// </summary>
        protected void MCardDisconnect()
        {
            lock (_mcardLocker)
            {
                if (_mcardHandle != null)
                {
                    _mcardHandle.Dispose();
                    _mcardHandle = null;
                }
            }
        }

        /// <summary>
        /// Disposes the MCard context and handle together. After this, MCardInitialize must run
        /// again before any card call.
        /// </summary>
        protected void MCardDisconnectAndShutdown()
        {
            lock (_mcardLocker)
            {
                if (_mcardContext != null)
                {
                    _mcardContext.Dispose();
                    _mcardContext = null;
                }
                if (_mcardHandle != null)
                {
                    _mcardHandle.Dispose();
                    _mcardHandle = null;
                }
            }
        }

        /// <summary>
        /// States of the detection loop: a card was last seen present, a card was last seen absent,
        /// or there is no baseline yet.
        /// </summary>
        private enum StateCC : int
        {
            STATE_INSERTED = 1,
            STATE_REMOVED = 2,
            STATE_UNKNOWN = 3
        }

        /// <summary>
        /// Method responsible for detecting Chip card insert and remove
        /// </summary>
        private void RunMCardDetection()
        {
            // prevState is the state passed to each wait call. Each transition sets it to the
            // opposite of the state just seen.
            CardState prevState = CardState.PRESENT; //Initial filter
            CardState currentState = CardState.UNAWARE;
            StateCC stateCC = StateCC.STATE_UNKNOWN;
            // Holds the result of the last wait call, which is checked only for
            // MCARD_E_INTERNAL_ERROR.
            SmartcardErrorCode errorCode = SmartcardErrorCode.NONE;
            do
            {
                // Without a valid MCard context no wait is made, and currentState keeps its last
                // value, so the loop just keeps running.
                if (HasMCardContext)
                {
                    lock (_mcardLocker)
                    {
                        errorCode = (SmartcardErrorCode)UnsafeMCardAPIMethods.MCardWaitForCardState(_mcardContext,
                                                                                                    prevState,
                                                                                                    out currentState,
                                                                                                    WAIT_TIME);
                    }

                    // After an internal error the loop goes back to the no-baseline state, so the
                    // next pass sets a fresh baseline.
                    if (errorCode == SmartcardErrorCode.MCARD_E_INTERNAL_ERROR)
                    {
                        stateCC = StateCC.STATE_UNKNOWN;
                        prevState = CardState.PRESENT;
                    }
                }

                switch (stateCC)
                {
                    // The first state seen after start or reset only sets a baseline, and no event
                    // is raised. Insert and remove messages fire only on later transitions.
                    case StateCC.STATE_UNKNOWN:
                        if ((currentState & CardState.PRESENT) == CardState.PRESENT)
                        {
                            stateCC = StateCC.STATE_INSERTED;
                            prevState = CardState.EMPTY;
                        }
                        else if ((currentState & CardState.EMPTY) == CardState.EMPTY)
                        {
                            stateCC = StateCC.STATE_REMOVED;
                            prevState = CardState.PRESENT;
                        }
                        else
                        {
                            // If the card is neither present nor empty, the reader is
                            // re-initialised on this thread. That tears down and rebuilds the
                            // MCard context this loop waits on.
                            OnMSG_MCARD_INTERNAL_ERROR();
                        }
                        break;

                    case StateCC.STATE_INSERTED:
                        // An inserted card is reported once, on the first pass that shows the slot
                        // empty. After that the state moves to removed.
                        if ((currentState & CardState.EMPTY) == CardState.EMPTY)
                        {
                            stateCC = StateCC.STATE_REMOVED;
                            prevState = CardState.PRESENT;
                            CardRemoved();
                        }
                        break;

                    case StateCC.STATE_REMOVED:
                        // The mirror of the case above: a card showing present while removed
                        // raises one insert message.
                        if ((currentState & CardState.PRESENT) == CardState.PRESENT)
                        {
                            stateCC = StateCC.STATE_INSERTED;
                            prevState = CardState.EMPTY;
                            CardInserted();
                        }
                        break;
                }

                // Each pass waits up to WAIT_TIME inside the native call and then 100 ms here. The
                // stop flag is checked only at the end of a pass.
                Thread.Sleep(100);
            } while (m_bRunCardDetection == true); //Whilst thread is running...
        }

        /// <summary>
        /// Runs on the detection thread. It logs that thread's hash code and broadcasts the insert
        /// message to colleagues.
        /// </summary>
        protected void CardInserted()
        {
            LorraZo.Controller.Logger.ErrorLogFile.LogRaw("\r\nChipcardBase.CardInserted ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode().ToString());         
            LorraZo.Controller.Msg.Messenger.NotifyColleagues("MSG_TRANSFER_MODULE_INSERTED");
        }

        /// <summary>
        /// Runs on the detection thread like CardInserted, broadcasting the removal message.
        /// </summary>
        protected void CardRemoved()
        {
            LorraZo.Controller.Logger.ErrorLogFile.LogRaw("ChipcardBase.CardRemoved ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode().ToString());     
            LorraZo.Controller.Msg.Messenger.NotifyColleagues("MSG_TRANSFER_MODULE_REMOVED");
        }


        //Query Internal variable 'm_Thread' if we are currently running detection for chip card insertion/removel
        protected void StartCardEvents()
        {
            //Is thread running?
            if (m_thread == null)
            {
                // The flag is set before the thread starts, so a flag left false by an earlier
                // stop does not end the new loop at once.
                m_bRunCardDetection = true;
                m_thread = new Thread(RunMCardDetection);
                // The detection thread runs in a single-threaded apartment and must have its
                // apartment set before Start.
                m_thread.SetApartmentState(ApartmentState.STA);
                m_thread.Start();
            }
        }

        /// <summary>
        /// Clears the run flag, then polls the thread state every 200 ms until the thread has
        /// stopped or been aborted.
        /// </summary>
        protected void StopCardEvents()
        {
            //Gracefully terminate the detection thread
            if (m_thread != null)
            {
                // Trace: iCounter reaches 11 after eleven 200 ms sleeps, about 2.2 s. On the next
                // pass it is above 10, so the thread is aborted.
                int iMaxCounter = 10;
                int iCounter = 0;
                bool threadEnded = false;

                //Specify local method to stop current thread
                m_bRunCardDetection = false;

                //Check if thread is not running?
                do
                {
                    if (iCounter > iMaxCounter)
                    {
                        m_thread.Abort();
                        break;
                    }

                    // Both the aborted and the stopped state count as finished.
                    if (m_thread.ThreadState == ThreadState.Aborted)
                        threadEnded = true;
                    if (m_thread.ThreadState == ThreadState.Stopped)
                        threadEnded = true;

                    Thread.Sleep(200);

                    iCounter++;
                } while (threadEnded == false);

                // Cleared on every path, so StartCardEvents can create a new thread afterwards.
                m_thread = null;
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Standard Dispose() pattern. Leaves handles in tact if _dispose = false
        /// </summary>
        /// <param name="disposing"></param>
        private bool _disposed = false;
        /// <summary>
        /// Does the same teardown as the finalizer, in the same order. _disposed makes every later
        /// call do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                StopCardEvents();

                MCardDisconnectAndShutdown();

                SCardDisconnectAndRelease();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer would repeat the same teardown, so it is suppressed after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Object Validation
        /// <summary>
        /// A context counts as usable only if it exists and the handle it wraps is valid. The
        /// lazy-connect checks rely on this.
        /// </summary>
        private bool HasSCardContext
        {
            get
            {
                if (_scardContext == null)
                    return false;
                return !_scardContext.IsInvalid;
            }
        }

        /// <summary>
        /// The detection loop and MCardConnect use this to check that MCardInitialize has
        /// succeeded.
        /// </summary>
        private bool HasMCardContext
        {
            get
            {
                if (_mcardContext == null)
                    return false;
                return !_mcardContext.IsInvalid;
            }
        }

        /// <summary>
        /// The memory and attribute methods check this to avoid reconnecting when a valid card
        /// handle is already open.
        /// </summary>
        private bool HasMCardHandle
        {
            get
            {
                if (_mcardHandle == null)
                    return false;
                return !_mcardHandle.IsInvalid;
            }
        }
        #endregion
    }
}
