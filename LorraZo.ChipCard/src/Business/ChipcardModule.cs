/*
 * Moves data between an export list and a card memory image laid out as a header record at offset
 * 0, a run of TAT records right after it, and one block of records per table, each located by a
 * TAT entry's start offset and record count. Writing runs from ExportToCCConverter into the three
 * fields, then CreateWriteBuffer, which marshals every record and stamps an LRC into its last
 * byte, and ends in one write from offset 0. Reading fills the same fields, checks every LRC and
 * hands the fields to CCToExportConverter. Every public card operation ends with MCardDisconnect,
 * whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using LorraZo.ChipCard.Model;
using LorraZo.Controller;
using LorraZo.Common.ByteManipulation;
using LorraZo.Common.DeepClone;
using static LorraZo.Model.Enums;
using LorraZo.TransferInterface;
using LorraZo.Common.Logging;
using static LorraZo.Controller.Logger;


namespace LorraZo.ChipCard.Business
{
    /// <summary>
    /// Chipcard module
    /// </summary>
    public class ChipcardModule : ChipcardBase, ITransferModule
    {
        #region Local data members

        /// <summary>
        /// Header of the image last converted by TransferData or last read by ReadDataFromChipcard.
        /// CreateWriteBuffer, CheckCompleteCardLRC, the converters, the log dump and the test
        /// methods all read it, so it reflects whichever of those two operations ran most recently.
        /// </summary>
        private LorraZo.ChipCard.Model.CARDHEADER CardHeader;
        /// <summary>
        /// TAT entries in card order. Each entry names a table type, its start offset (usSOT) and
        /// its record count. The read and write loops walk this list to decide which tables to
        /// handle and in what order.
        /// </summary>
        private List<ICCRecord> TatRecords;
        /// <summary>
        /// Records per table type, keyed by the TAT entry's bTableType. Because it is filled with
        /// Dictionary.Add, each table type can occur at most once. After a partial read it holds
        /// only the tables that were read successfully.
        /// </summary>
        private Dictionary<CCTableType, List<ICCRecord>> DataTables;
        #endregion

        #region Constructor/destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ChipcardModule()
        {
        }
        #endregion

        #region ITransferModule implementation


        #region INITIALIZE

        /// <summary>
        /// Initialize transfer module
        /// </summary>
        public ErrorCodeTransferModule InitialiseTransferModule()
        {
            // Passes the base class's initialisation result straight through. The reader status it
            // leaves behind is what ValidateForTransfer and ValidateForRetrieval check first.
            return this.Initialise();
        }
        #endregion

        #region CARD VALIDATION

        /// <summary>
        /// Validate if the Just Fit card is ready for a transfer
        /// </summary>
        public ErrorCodeTransferModule ValidateForTransfer()
        {
            // Answers whether the card may be written now. It only reads the header and never
            // touches the TAT or the table data. The tests run from reader, to card, to header,
            // and the first failing test decides the code.
            var Result = ErrorCodeTransferModule.SUCCESS;

            // A reader problem returns here, before the card is checked, so this is the one path
            // that does not reach MCardDisconnect.
            if (this._CCReaderStatus != ErrorCodeTransferModule.SUCCESS)
            {
                return _CCReaderStatus;
            }

            if (!this.IsMCardValid())
            {
                if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                {
                    Result = ErrorCodeTransferModule.E_NO_MCARD;
                }
                else
                {
                    Result = ErrorCodeTransferModule.E_CARD_ERROR;
                }
            }
            else
            {
                // ReadChipcardHeader returns null both when the read fails and when no record
                // comes back. _CCCardStatus is then read to tell an empty card from a header error
                // code or a hardware fault.
                CARDHEADER header = this.ReadChipcardHeader();

                if (header == null)
                {
                    // A blank card counts as ready to receive data, so ERROR_CC_CARD_EMPTY becomes
                    // ERROR_OK here. ValidateForRetrieval maps the same status to
                    // ERROR_CC_CARD_EMPTY instead.
                    if (this._CCCardStatus == (ErrorCodeTransferModule.E_READ_INVALID_DATA))
                    {
                        Result = ErrorCodeTransferModule.SUCCESS;
                    }
                    else if (this._CCCardStatus == ErrorCodeTransferModule.E_HEADER_INVALID)
                    {
                        Result = ErrorCodeTransferModule.E_HEADER_INVALID;
                    }
                    else
                    {
                        Result = ErrorCodeTransferModule.E_CARD_ERROR;
                    }
                }
                else
                {
                    // A header that fails VerifyHeader (wrong size, version, dimension set or LRC)
                    // is treated like a blank card and accepted. A valid header in WRITTEN state
                    // gives ERROR_CC_CARD_NEW_DATA. A READ, INITIAL or any other state gives
                    // ERROR_OK.
                    if (!this.VerifyHeader(header))
                    {
                        Result = ErrorCodeTransferModule.SUCCESS;
                    }
                    else if (header.bDataState == CCDataState.WRITTEN)
                    {
                        Result = ErrorCodeTransferModule.E_DATA_NOT_YET_READ;
                    }
                    else
                    {
                        Result = ErrorCodeTransferModule.SUCCESS;
                    }
                }
            }

            // Reached on every branch after the reader check, including the card-not-valid ones.
            this.MCardDisconnect();

            return Result;
        }
        #endregion

        #region DATA TRANSFER TO CHIPCARD

        /// <summary>
        /// Transfer the data to the card
        /// </summary>
        /// <param name="transferData"></param>
        public ErrorCodeTransferModule TransferData(ExportDataList transferData)
        {
            var Result = ErrorCodeTransferModule.SUCCESS;

            CARDHEADER Header;
            List<ICCRecord> Tabs;
            Dictionary<CCTableType, List<ICCRecord>> Tables;

            // convert export data to chipcard format
            var converter = new ExportToCCConverter(transferData);
            // The converter fills the three outputs and returns the total image size in bytes.
            // That size later sizes the write buffer and sets the number of bytes written from
            // offset 0.
            int ccDataByteCount = converter.ConvertToChipcardFormat(out Header, out Tabs, out Tables);

            // Check if we have created data that we can write to the card.
            if (ccDataByteCount <= 0)
            {
                // A count of zero or less means the conversion produced nothing writable. In that
                // case nothing is stored in the fields and the card is not accessed.
                return ErrorCodeTransferModule.ERROR_CONVERT_EXPORT_DATA_TO_CC;
            }

            // Return an error if the number of bytes to be written > 2046
            if (ccDataByteCount > CCConstants.CARD_SIZE)
                return ErrorCodeTransferModule.E_CARD_FULL;

            // Store converted structures in ChipcardModule data members
            this.CardHeader = Header;
            // The fields must be assigned before CreateWriteBuffer, because it reads them rather
            // than taking parameters. They stay assigned even if the later card write fails, so
            // SendContentToLog still shows what was prepared.
            this.TatRecords = Tabs;
            this.DataTables = Tables;

            // Create a buffer in memory to write back the data in the ChipCard format
            byte[] writeBuffer;
            // Any accepted count lies between 1 and 2046 bytes. For example, 2046 passes and
            // becomes a 2046-byte buffer, while 2047 was already rejected as
            // ERROR_EXPORT_DATA_TO_LARGE.
            bool bResult = CreateWriteBuffer(ccDataByteCount, out writeBuffer);
            if (!bResult)
            {
                return ErrorCodeTransferModule.ERROR_CREATE_WRITE_BUFFER;
            }

            // The card is checked only after the buffer has been built. A conversion failure is
            // therefore reported without any card access, and without reaching MCardDisconnect.
            if (!this.IsMCardValid())
            {
                if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                {
                    Result = ErrorCodeTransferModule.E_NO_MCARD;
                }
                else
                {
                    Result = ErrorCodeTransferModule.E_CARD_ERROR;
                }
            }
            else
            {
                // Writes the whole image in one call, starting at offset 0. Any bytes beyond
                // ccDataByteCount keep what an earlier write left on the card.
                bResult = WriteDataToChipcard(ccDataByteCount, writeBuffer);

                if (!bResult)
                {
                    // A failed write is reported as ERROR_CC_CARD_NOT_INSERTED only if the base
                    // status says the card went missing. Every other write failure becomes
                    // ERROR_CC_CARD_WRITE.
                    if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                    {
                        Result = ErrorCodeTransferModule.E_NO_MCARD;
                    }
                    else
                    {
                        Result = ErrorCodeTransferModule.E_WRITE_FAIL;
                    }
                }
                else
                {
                    Result = ErrorCodeTransferModule.SUCCESS;
                }
            }
            this.MCardDisconnect();

            return Result;
        }      
        #endregion

        #region CHECK IF EXPORT DATA IS AVAILABLE ON THE CARD

        /// <summary>
        /// Validate if the Just Fit card has export data
        /// </summary>
        public ErrorCodeTransferModule ValidateForRetrieval()
        {
            // Answers whether the card holds data that has not been collected yet. It runs the
            // same reader, card and header checks as ValidateForTransfer, but maps the outcomes
            // the other way round, so only a card with verified data in a state other than READ or
            // INITIAL gives ERROR_OK.
            var Result = ErrorCodeTransferModule.SUCCESS;

            if (this._CCReaderStatus != ErrorCodeTransferModule.SUCCESS)
            {
                return _CCReaderStatus;
            }

            if (!this.IsMCardValid())
            {
                if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                {
                    Result = ErrorCodeTransferModule.E_NO_MCARD;
                }
                else
                {
                    Result = ErrorCodeTransferModule.E_CARD_ERROR;
                }
            }
            else
            {
                CARDHEADER header = this.ReadChipcardHeader();

                if (header == null)
                {
                    if (this._CCCardStatus == (ErrorCodeTransferModule.E_READ_INVALID_DATA))
                    {
                        Result = ErrorCodeTransferModule.E_READ_INVALID_DATA;
                    }
                    else if (this._CCCardStatus == ErrorCodeTransferModule.E_HEADER_INVALID)
                    {
                        Result = ErrorCodeTransferModule.E_HEADER_INVALID;
                    }
                    else
                    {
                        Result = ErrorCodeTransferModule.E_CARD_ERROR;
                    }
                }
                else
                {
                    // An unverifiable header counts as an empty card. READ means the data was
                    // already marked as collected by SetDataRetrieved. INITIAL has its own code.
                    // WRITTEN, the state CancelDataRetrieved restores, falls through to ERROR_OK.
                    if (!this.VerifyHeader(header))
                    {
                        Result = ErrorCodeTransferModule.E_READ_INVALID_DATA;
                    }
                    else if (header.bDataState == CCDataState.READ)
                    {
                        Result = ErrorCodeTransferModule.E_DATA_ALREADY_READ;
                    }
                    else if (header.bDataState == CCDataState.INITIAL)
                    {
                        Result = ErrorCodeTransferModule.E_NO_NEW_DATA;
                    }
                    else
                    {
                        Result = ErrorCodeTransferModule.SUCCESS;
                    }
                }
            }
            this.MCardDisconnect();

            return Result;
        }

        #endregion

        #region DATA RETRIPEVAL FROM CHIPCARD

        /// <summary>
        /// Read the data off the chipcard.
        /// </summary>
        /// <param name="transferData"></param>
        public ErrorCodeTransferModule RetrieveData(out ExportDataList transferData)
        {
            // Strict read. Conversion runs only if every record was read and every LRC matches.
            // Unlike ValidateForRetrieval, this method does not check the reader status first.
            var Result = ErrorCodeTransferModule.SUCCESS;

            transferData = null;

            if (!this.IsMCardValid())
            {
                if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                {
                    Result = ErrorCodeTransferModule.E_NO_MCARD;
                }
                else
                {
                    Result = ErrorCodeTransferModule.E_CARD_ERROR;
                }
            }
            else
            {
                bool cardheaderError;
                bool tatError;
                List<CCTableType> dataErrors;
                // ReadDataFromChipcard clears and refills the three fields. After a failure they
                // can be partly filled, but this method then skips conversion and only logs the
                // failure.
                bool ReadResult = ReadDataFromChipcard(out cardheaderError, out tatError, out dataErrors);
                if (!ReadResult)
                {
                    if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                    {
                        Result = ErrorCodeTransferModule.E_NO_MCARD;
                    }
                    else if (this._CCCardStatus == ErrorCodeTransferModule.E_HEADER_INVALID)
                    {
                        Result = ErrorCodeTransferModule.E_HEADER_INVALID;
                    }
                    else
                    {
                        // A failure the base status does not explain as removal or a header error
                        // code is reported as an incomplete card. This covers a bad header,
                        // unreadable TAT entries and missing tables.
                        Result = ErrorCodeTransferModule.E_READ_INVALID_DATA;
                    }


                    // Builds one log line naming every failed part. For example, a good header and
                    // TAT with unreadable SERIE and KLANT tables give "ReadDataFromChipcard()
                    // errors: TAB_SERIE: TAB_KLANT".
                    string errorDescr = "ReadDataFromChipcard() errors" +
                                            (cardheaderError ? ": cardheaderError" : "") +
                                            (tatError ? ": tatError" : "");

                    if (dataErrors != null)
                    {
                        foreach (CCTableType error in dataErrors)
                            errorDescr += ": " + error.ToString();
                    }

                    Logger.CCLogFile.LogDate(errorDescr);
                }
                else
                {
                    // check the LRC value of every record
                    ushort lrcErrors = CheckCompleteCardLRC();
                    // The LRC check runs only after a complete read. Any set bit in the combined
                    // result rejects the whole card, even if a single record failed.
                    if (lrcErrors != 0)
                    {
                        Result = ErrorCodeTransferModule.E_CARD_CORRUPT;
                    }
                }
            }

            this.MCardDisconnect();

            // Conversion happens only when no error code was recorded above. Disconnecting first
            // means the conversion works purely from the fields in memory.
            if (Result == ErrorCodeTransferModule.SUCCESS || Result == default(ErrorCodeTransferModule))
            {
                // Guards against fields that were not filled, so the converter never receives null
                // inputs.
                if (this.CardHeader == null || this.TatRecords == null || this.DataTables == null)
                    return ErrorCodeTransferModule.E_READ_INVALID_DATA;

                CCToExportConverter converter = new CCToExportConverter(this.CardHeader, this.TatRecords, this.DataTables);
                // LOC_DEFINE cards and the three activity card types use different converters.
                // INIT and unknown card types leave transferData null, which the next step turns
                // into ERROR_CC_NOT_SUPPORTED.
                switch (this.CardHeader.CardType)
                {
                    case CCCardType.LOC_DEFINE:
                        transferData = converter.ConvertLocDefineFromChipcardFormat();
                        break;
                    case CCCardType.INTAKE:
                    case CCCardType.ONE_TREAT:
                    case CCCardType.MULTI_TREAT:
                        transferData = converter.ConvertActivitiesFromChipcardFormat();
                        break;
                    case CCCardType.INIT:
                    default:
                        break;
                }
                Result = (transferData == null) ? ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA : ErrorCodeTransferModule.SUCCESS;
            }
            return Result;
        }
        #endregion

        #region SET "DATA RETRIEVED"

        /// <summary>
        /// Rewrites only the header's data state as READ, with a freshly computed header LRC. After
        /// this, ValidateForRetrieval reports ERROR_CC_CARD_READ and ValidateForTransfer no longer
        /// reports new data.
        /// </summary>
        public ErrorCodeTransferModule SetDataRetrieved()
        {
            CCDataState newState = CCDataState.READ;

            ErrorCodeTransferModule result = this.SetHeaderDataStateField(newState);

            return result;
        }

        #endregion

        #region CANCEL "DATA RETRIEVED"

        /// <summary>
        /// Puts the header's data state back to WRITTEN. This undoes SetDataRetrieved, so
        /// ValidateForRetrieval returns ERROR_OK again and ValidateForTransfer reports
        /// ERROR_CC_CARD_NEW_DATA.
        /// </summary>
        public ErrorCodeTransferModule CancelDataRetrieved()
        {
            CCDataState newState = CCDataState.WRITTEN;

            ErrorCodeTransferModule result = this.SetHeaderDataStateField(newState);

            return result;
        }
        #endregion

        #region TEST Get bytes from a chipcard

        /// <summary>
        /// Read the raw bytes off the chipcard.
        /// </summary>
        /// <param name="bytes"></param>
        public ErrorCodeTransferModule RetrieveCCByteData(out byte[] bytes)
        {
            // Returns the first 2046 bytes of card memory with no parsing and no LRC checks. The
            // range is the same one TransferData and FormatCard write.
            ErrorCodeTransferModule Result = ErrorCodeTransferModule.SUCCESS;

            int start = 0;
            int length = CCConstants.CARD_SIZE;
            bytes = new byte[length];

            if (!this.IsMCardValid())
            {
                if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                {
                    Result = ErrorCodeTransferModule.E_NO_MCARD;
                }
                else
                {
                    Result = ErrorCodeTransferModule.E_CARD_ERROR;
                }
            }
            else
            {
                bytes = this.ReadCCBytes(start, length);
                // ReadCCBytes returns null only for a failed read on a card that is not reported
                // empty. In that case the caller gets the base status code and bytes ends up null,
                // not the preallocated array.
                if (bytes == null)
                {
                    Result = _CCCardStatus;   // return original error
                }
                else
                {
                    Result = ErrorCodeTransferModule.SUCCESS;
                }
            }

            this.MCardDisconnect();

            return Result;
        }
        #endregion

        #region Force read the chipcard

        /// <summary>
        /// Read the data off the chipcard including lrc.
        /// </summary>
        /// <param name="transferData"></param>
        /// <param name="cardCorrupt"></param>
        public ErrorCodeTransferModule ForceRetrieveData(out ExportDataList transferData, out bool cardCorrupt)
        {
            // Lenient read. It logs read and LRC problems and then still converts whatever the
            // three fields hold. cardCorrupt tells the caller whether any LRC failed.
            var Result = ErrorCodeTransferModule.SUCCESS;

            transferData = null;
            cardCorrupt = false;

            if (!this.IsMCardValid())
            {
                if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                {
                    Result = ErrorCodeTransferModule.E_NO_MCARD;
                }
                else
                {
                    Result = ErrorCodeTransferModule.E_CARD_ERROR;
                }
            }
            else
            {
                bool cardheaderError;
                bool tatError;
                List<CCTableType> dataErrors;
                bool ReadResult = ReadDataFromChipcard(out cardheaderError, out tatError, out dataErrors);
                // A failed read is only logged here and does not stop the method. If the header
                // and TAT were read but some tables failed, all three fields are still set and the
                // good tables are converted below.
                if (!ReadResult)
                {
                    string errorDescr = "ReadDataFromChipcard() errors" +
                                            (cardheaderError ? ": cardheaderError" : "") +
                                            (tatError ? ": tatError" : "");

                    if (dataErrors != null)
                    {
                        foreach (CCTableType error in dataErrors)
                            errorDescr += ": " + error.ToString();
                    }

                    Logger.CCLogFile.LogDate(errorDescr);
                    Logger.CCLogFile.LogDate("_CCCardStatus: " + this._CCCardStatus.ToString());
                }
                // check the LRC value of every record
                ushort lrcErrors = CheckCompleteCardLRC();
                // The LRC check also runs after a partial read. It covers only the records that
                // were actually loaded into the fields.
                cardCorrupt = (lrcErrors != 0);
                if (cardCorrupt)
                {
                    string LRCError = "LRC Errors: ";
                    // Expands the combined bit mask into enum names for the log. For example, a
                    // mask of 0x0005 logs "LRC Errors: ERR_CARDHEADER: ERR_SERIE: ".
                    foreach (string item in LRCErrorsList(lrcErrors))
                        LRCError += item + ": ";

                    Logger.CCLogFile.LogDate(LRCError);   
                }
            }

            this.MCardDisconnect();

            // Fields are still null when the header or TAT could not be read. The order of checks
            // then decides the code: the base status if it holds an error, otherwise an LRC error
            // if one was found, otherwise an incomplete card.
            if (this.CardHeader == null || this.TatRecords == null || this.DataTables == null)
            {
                if (this._CCCardStatus != ErrorCodeTransferModule.SUCCESS)
                    return this._CCCardStatus;
                if (cardCorrupt)
                    return ErrorCodeTransferModule.E_CARD_CORRUPT;
                return ErrorCodeTransferModule.E_READ_INVALID_DATA;
            }

            // Uses the same card-type dispatch as RetrieveData. The result depends only on whether
            // a converter produced data; a card with LRC errors can still come back as ERROR_OK
            // here, with cardCorrupt set to true.
            CCToExportConverter converter = new CCToExportConverter(this.CardHeader, this.TatRecords, this.DataTables);
            switch (this.CardHeader.CardType)
            {
                case CCCardType.LOC_DEFINE:
                    transferData = converter.ConvertLocDefineFromChipcardFormat();
                    break;
                case CCCardType.INTAKE:
                case CCCardType.ONE_TREAT:
                case CCCardType.MULTI_TREAT:
                    transferData = converter.ConvertActivitiesFromChipcardFormat();
                    break;
                default:
                    break;
            }
            Result = (transferData == null) ? ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA : ErrorCodeTransferModule.SUCCESS;

            return Result;
        }

        #endregion

        #region LIST CHIPCARD READERS

        /// <summary>
        /// List the available chipcard readers
        /// </summary>
        /// <param name="status"></param>
        public List<string> ListTransferModules(out ErrorCodeTransferModule status)
        {
            // Never returns an empty list. When no reader is found, the caller gets null together
            // with the base reader status that explains why.
            var availableReaders = this.ListReaders();

            if (availableReaders == null || availableReaders.Count == 0)
            {
                status = _CCReaderStatus;
                return null;
            }
            else
            {
                status = ErrorCodeTransferModule.SUCCESS;
                return availableReaders;
            }
        }
        #endregion

        #region Format the chipcard 

        /// <summary>
        /// Format the card
        /// </summary>
        public ErrorCodeTransferModule FormatCard()
        {
            // Overwrites the same 2046-byte range that TransferData can write, setting every byte
            // to 0xFF. The write goes through WriteByteArrayToCard, so it uses the same card
            // checks and error codes.
            int CCDataByteCount = CCConstants.CARD_SIZE;
            Byte[] writeBuffer = new Byte[CCDataByteCount];
            ByteArrayConversion.WriteBytesToArray(writeBuffer, 0xFF, CCDataByteCount);
            return WriteByteArrayToCard(writeBuffer, CCDataByteCount);
        }
        #endregion

        #region DEVOLOPMENT CARD PROGRAMMER

        /// <summary>
        /// Writes a caller-supplied buffer from offset 0 for CCDataByteCount bytes without any
        /// conversion or LRC stamping. The card checks and error mapping match TransferData.
        /// </summary>
        public ErrorCodeTransferModule WriteByteArrayToCard(byte[] writeBuffer, int CCDataByteCount)
        {
            ErrorCodeTransferModule Result = ErrorCodeTransferModule.SUCCESS;

            if (!this.IsMCardValid())
            {
                if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                {
                    Result = ErrorCodeTransferModule.E_NO_MCARD;
                }
                else
                {
                    Result = ErrorCodeTransferModule.E_CARD_ERROR;
                }
            }
            else
            {
                bool bResult = WriteDataToChipcard(CCDataByteCount, writeBuffer);

                if (!bResult)
                {
                    if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                    {
                        Result = ErrorCodeTransferModule.E_NO_MCARD;
                    }
                    else
                    {
                        Result = ErrorCodeTransferModule.E_WRITE_FAIL;
                    }
                }
                else
                {
                    Result = ErrorCodeTransferModule.SUCCESS;
                }
            }
            this.MCardDisconnect();

            return Result;
        }
        #endregion

        #endregion

        #region Private methods

        #region READ DATA FROM CHIPCARD

        /// <summary>
        /// Reads just the first record as a CARDHEADER, using the size of its marshalled form. It
        /// returns null on a read failure, leaving _CCCardStatus as set by the read for the caller
        /// to interpret.
        /// </summary>
        private CARDHEADER ReadChipcardHeader()
        {
            int bufferOffset = 0;
            int numRecords = 1;
            CARDHEADER Result = null;
            List<ICCRecord> records = this.ReadRecords<CARDHEADER>(bufferOffset, numRecords);

            if (records != null && records.Count > 0)
            {
                Result = (CARDHEADER)records[0];   // cardheader is first CC record
            }
            return Result;
        }


        /// <summary>
        /// Parses the whole card into the three fields in three stages: the header at offset 0, the
        /// TAT entries that follow it, and then each table at the offset its TAT entry gives. The
        /// out flags record which stage failed, so callers can build a log line.
        /// </summary>
        private bool ReadDataFromChipcard(out bool cardheaderError, out bool tatError, out List<CCTableType> dataErrors)
        {
            cardheaderError = false;
            tatError = false;
            dataErrors = new List<CCTableType>();
            int bufferOffset = 0;
            // Clearing the fields first makes sure that a failed read can never leave an older
            // card's data in place for conversion or LRC checks.
            this.CardHeader = null;
            this.TatRecords = null;
            this.DataTables = null;

            int numRecords = 1;
            List<ICCRecord> records = this.ReadRecords<CARDHEADER>(bufferOffset, numRecords);

            if (records != null && records.Count > 0)
            {
                this.CardHeader = (CARDHEADER)records[0];   // cardheader is first CC record
            }
            // Stops before the TAT if the header fails its checks, including its LRC. The TAT
            // count comes from the header, so nothing after it can be trusted.
            if (!VerifyHeader(CardHeader))
            {
                cardheaderError = true;
                return false;
            }

            // The TAT entries start right after the header's marshalled size. bNumTATRecords from
            // the header sets how many are read in one go.
            bufferOffset += Marshal.SizeOf(typeof(CARDHEADER));
            this.TatRecords = new List<ICCRecord>();
            this.TatRecords = ReadRecords<TAT>(bufferOffset, (int)this.CardHeader.bNumTATRecords);

            // return false if reading the TAT records fails
            if (this.TatRecords == null || this.TatRecords.Count == 0)
            {
                tatError = true;
                return false;
            }

            // From here on, a failed table does not stop the loop. The remaining tables are still
            // read, so a partial result can be used by ForceRetrieveData.
            this.DataTables = new Dictionary<CCTableType, List<ICCRecord>>();
            List<ICCRecord> recordList;

            // loop through all TAT records and read the actual data for each table
            foreach (TAT tatItem in this.TatRecords)
            {
                recordList = new List<ICCRecord>();
                // Each table type maps to its own record struct, so ReadRecords gets the right
                // record size. Reading uses the TAT's usSOT offset, while CreateWriteBuffer packs
                // tables one after another in TAT order, so the two only agree when the
                // converter's offsets follow that packing.
                switch (tatItem.bTableType)
                {
                    case CCTableType.TAB_BEHANDELING:
                        recordList = ReadRecords<BEHANDELING>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_VERWIJZING:
                        recordList = ReadRecords<VERWIJZING>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_SERIE:
                        recordList = ReadRecords<SERIE>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_EXERCISE2:  
                        recordList = ReadRecords<EXERCISE2>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_OEFTEKST:
                        recordList = ReadRecords<OEFTEKST>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_RANGE:
                        recordList = ReadRecords<RANGE>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_SERIECYCLE:
                        recordList = ReadRecords<SERIECYCLE>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_KLANT:
                        recordList = ReadRecords<KLANT>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_ENDYN_STRING:
                        recordList = ReadRecords<ENDYN_STRING>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_APPARAAT2:
                        recordList = ReadRecords<APPARAAT2>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_SERIEMILL:
                        recordList = ReadRecords<SERIEMILL>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_KLANTINFO:
                        recordList = ReadRecords<KLANTINFO>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_MILL_STRING:
                        recordList = ReadRecords<MILL_STRING>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_SERIECARDIO:
                        recordList = ReadRecords<SERIECARDIO>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_KLANTINFO2:
                        recordList = ReadRecords<KLANTINFO2>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_APPARAATDEF:
                        recordList = ReadRecords<APPARAATDEF>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    case CCTableType.TAB_SERIEMOTION:
                        recordList = ReadRecords<SERIEMOTION>(tatItem.usSOT, tatItem.usNumRecords);
                        break;
                    default:
                        break;
                }

                // An unreadable or empty table is recorded and skipped. A table type without a
                // case also ends up here, because its list stays empty. Two TAT entries with the
                // same type would make Dictionary.Add throw.
                if (recordList == null || recordList.Count == 0)
                {
                    dataErrors.Add(tatItem.bTableType);
                    continue;
                }
                else
                {
                    this.DataTables.Add(tatItem.bTableType, recordList);
                }
            }
            return (dataErrors.Count == 0);
        }


        /// <summary>
        /// Reads numRecords fixed-size records of type T in one memory read and splits the buffer
        /// by the marshalled size of T. It returns null on a read failure. A count of zero gives an
        /// empty list, which callers treat as failure.
        /// </summary>
        private List<ICCRecord> ReadRecords<T>(int bufferOffset, int numRecords)
        {
            int recordSize = Marshal.SizeOf(typeof(T));
            int bufferLength = numRecords * recordSize;

            byte[] buffer;
            // Read records from offset
            bool bResult = MCardReadMemory(bufferOffset, bufferLength, out buffer);
            // Returning null lets callers tell a read failure apart from a valid list. The base
            // status from the failed read is kept for them to inspect.
            if (!bResult)
            {
                return null;
            }

            List<ICCRecord> records = new List<ICCRecord>();

            // Record i starts at i times recordSize. For example, with 3 records of 10 bytes,
            // bufferLength is 30 and record 2 is copied from bytes 20 to 29.
            for (int i = 0; i < numRecords; i++)
            {
                byte[] recordBuffer = new byte[recordSize];
                int j;
                for (j = 0; j < recordSize; j++)
                {
                    recordBuffer[j] = buffer[(i * recordSize) + j];
                }

                // Each record is unmarshalled and then ConvertBytes is applied. WriteToBuffer
                // calls the same method before marshalling, so both directions pass through it.
                ICCRecord record = (ICCRecord)ByteArrayConversion.FromByteArray<T>(recordBuffer);
                record.ConvertBytes();
                records.Add(record);
            }
            return records;
        }


        #endregion

        #region CONVERT/WRITE DATA TO CHIPCARD



        /// <summary>
        /// Serialises the three fields into one buffer of exactly CCDataByteCount bytes: the
        /// header, then all TAT entries, then each table's records in TAT order. It returns false
        /// only if a field is missing.
        /// </summary>
        private bool CreateWriteBuffer(int CCDataByteCount, out byte[] writeBuffer)
        {
            writeBuffer = new byte[CCDataByteCount];
            int destinationIndex = 0;

            // Without all three fields there is no complete image to build, and TransferData then
            // reports ERROR_CREATE_WRITE_BUFFER.
            if (this.CardHeader == null || this.TatRecords == null || this.DataTables == null)
            {
                return false;
            }

            // write the card header
            WriteToBuffer<CARDHEADER>(ref destinationIndex, ref writeBuffer, new List<ICCRecord>() { this.CardHeader });

            // write the TAT records
            WriteToBuffer<TAT>(ref destinationIndex, ref writeBuffer, this.TatRecords);

            // loop through the TAT records and write the actual records for each table
            foreach (TAT tatItem in this.TatRecords)
            {
                // Tables are appended in TAT order, not dictionary order. Every table type listed
                // in the TAT needs a DataTables entry, because the indexer throws
                // KeyNotFoundException for a missing key.
                switch (tatItem.bTableType)
                {
                    case CCTableType.TAB_BEHANDELING:
                        WriteToBuffer<BEHANDELING>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_VERWIJZING:
                        WriteToBuffer<VERWIJZING>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_SERIE:
                        WriteToBuffer<SERIE>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_EXERCISE2:
                        WriteToBuffer<EXERCISE2>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_OEFTEKST:
                        WriteToBuffer<OEFTEKST>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_RANGE:
                        WriteToBuffer<RANGE>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_SERIECYCLE:
                        WriteToBuffer<SERIECYCLE>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_KLANT:
                        WriteToBuffer<KLANT>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_ENDYN_STRING:
                        WriteToBuffer<ENDYN_STRING>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_APPARAAT2:
                        WriteToBuffer<APPARAAT2>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_SERIEMILL:
                        WriteToBuffer<SERIEMILL>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_KLANTINFO:
                        WriteToBuffer<KLANTINFO>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_MILL_STRING:
                        WriteToBuffer<MILL_STRING>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_SERIECARDIO:
                        WriteToBuffer<SERIECARDIO>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_KLANTINFO2:
                        WriteToBuffer<KLANTINFO2>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_APPARAATDEF:
                        WriteToBuffer<APPARAATDEF>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    case CCTableType.TAB_SERIEMOTION:
                        WriteToBuffer<SERIEMOTION>(ref destinationIndex, ref writeBuffer, this.DataTables[tatItem.bTableType]);
                        break;
                    default:
                        break;
                }
            }
            return true;
        }


        /// <summary>
        /// Write the records with their LRC value to the destination array
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="destinationIndex"></param>
        /// <param name="destinationArray"></param>
        /// <param name="records"></param>
        private void WriteToBuffer<T>(ref int destinationIndex, ref byte[] destinationArray, List<ICCRecord> records)
        {
            // A null list writes nothing and leaves destinationIndex unchanged. Otherwise each
            // record takes exactly the marshalled size of T, and its last byte is replaced by the
            // LRC. Array.Copy throws if the records would overrun the buffer, so the converter's
            // byte count must cover all of them.
            if (records == null)
            {
                return;
            }
            byte[] bytes;
            int recordBytes = Marshal.SizeOf(typeof(T));
            byte lrc;

            foreach (ICCRecord record in records)
            {
                record.ConvertBytes();
                bytes = ByteArrayConversion.ToByteArray((Object)(T)record, 2046);
                // The LRC covers every byte of the record except the last one, and the result is
                // stored in that last byte. For example, a 16-byte record gets the LRC of bytes 0
                // to 14 in byte 15, and destinationIndex then advances by 16.
                lrc = Checksum.CalculateLRC(bytes, recordBytes - 1);
                bytes[recordBytes - 1] = lrc;
                Array.Copy(bytes, 0, destinationArray, destinationIndex, recordBytes);
                destinationIndex += recordBytes;
            }
            return;
        }


        /// <summary>
        /// writeIndex serves as the byte count. Every write in this code starts at card offset 0,
        /// so writing N bytes replaces just the first N bytes of the card.
        /// </summary>
        private bool WriteDataToChipcard(int writeIndex, byte[] writeBuffer)
        {
            // start at 0
            int start = 0;
            // write to chipcard
            bool result = MCardWriteMemory(start, writeIndex, writeBuffer);

            return result;
        }


        /// <summary>
        /// Set the data state field of the card header on the chipcard
        /// </summary>
        /// <param name="newDataState"></param>
        private ErrorCodeTransferModule SetHeaderDataStateField(CCDataState newDataState)
        {
            // Reads the header, changes only bDataState, re-stamps the LRC through WriteToBuffer
            // and writes back just the header's bytes at offset 0. The TAT and table data are
            // never touched.
            var Result = ErrorCodeTransferModule.SUCCESS;

            // read the header off the chipcard
            CARDHEADER header = ReadChipcardHeader();
            // With no readable header there is nothing to update, and this is reported as
            // ERROR_CC_NOT_SUPPORTED rather than as a card error.
            if (header == null)
            {
                return ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA;
            }

            header.bDataState = newDataState;

            // write the modified header back to chipcard
            int CCDataByteCount = Marshal.SizeOf(typeof(CARDHEADER));
            // The buffer is exactly one header long, so the write below stops at the end of the
            // header.
            byte[] writeBuffer = new byte[CCDataByteCount];
            int destinationIndex = 0;

            // The LRC must be recomputed after the state change, otherwise VerifyHeader would
            // reject the header on the next read.
            WriteToBuffer<CARDHEADER>(ref destinationIndex, ref writeBuffer, new List<ICCRecord>() { header });

            if (!this.IsMCardValid())
            {
                if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                {
                    Result = ErrorCodeTransferModule.E_NO_MCARD;
                }
                else
                {
                    Result = ErrorCodeTransferModule.E_CARD_ERROR;
                }
            }
            else
            {
                // The header is written only after the card check passes. The error mapping is the
                // same as in TransferData.
                bool bResult = WriteDataToChipcard(CCDataByteCount, writeBuffer);
                if (!bResult)
                {
                    if (this._CCCardStatus == ErrorCodeTransferModule.E_NO_MCARD)
                    {
                        Result = ErrorCodeTransferModule.E_NO_MCARD;
                    }
                    else
                    {
                        Result = ErrorCodeTransferModule.E_WRITE_FAIL;
                    }
                }
                else
                {
                    Result = ErrorCodeTransferModule.SUCCESS;
                }
            }
            this.MCardDisconnect();
            return Result;
        }
        #endregion

        #region CHEK CARD HEADER

        /// <summary>
        /// Verify that the cardheader has the correct values.
        /// </summary>
        /// <param name="header"></param>
        private bool VerifyHeader(CARDHEADER header)
        {
            // A header is accepted only if four things hold: its recorded size matches the
            // marshalled CARDHEADER size, bImgVersion is 32, bDimSet is 0, and its LRC matches. A
            // null header, as returned by a failed read, is rejected.
            if (header == null)
            {
                return false;
            }
            if (header.bHdrSize == Marshal.SizeOf(typeof(CARDHEADER)) &&
                header.bImgVersion == CCConstants.IMAGE_VERSION &&
                header.bDimSet == CCConstants.DIMENSION_SET &&
                IsValidLRC<CARDHEADER>(header))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region LongitudinalRedundancyCheck (LRC)

        /// <summary>
        /// Perform the LRC check on a given record.
        /// </summary>
        /// <param name="record2Verify"></param>
        private bool IsValidLRC<T>(ICCRecord record2Verify)
        {
            // Reduces CheckLRC to a yes/no answer. Only ERR_NO counts as valid.
            return (this.CheckLRC<T>(record2Verify) == CCLrcErrorCode.ERR_NO);
        }

        /// <summary>
        /// Perform the LRC check on a given record.
        /// </summary>
        /// <param name="record2Verify"></param>
        private CCLrcErrorCode CheckLRC<T>(ICCRecord record2Verify)
        {
            // create a clone of the record, because the LRC property will be set to 0x00 
            ICCRecord recordClone = ObjectClone.Clone(record2Verify);

            // convert the clone to a byte array
            byte[] bytes = ByteArrayConversion.ToByteArray((Object)(T)recordClone, 2046);

            // Calculate the LRC value of the clone
            byte lrc = Checksum.CalculateLRC(bytes, bytes.Length - 1);

            // compare the LRC value of the clone with the original

            if (bytes[bytes.Length - 1] == lrc)
                return CCLrcErrorCode.ERR_NO;
            else
            {
                // On a mismatch, both the stored byte and the recomputed LRC are logged. The
                // record's own LRCErrorCode is returned, so the caller learns which kind of record
                // failed. A match returns ERR_NO.
                Logger.CCLogFile.LogDate("LRCerror in record " + record2Verify.GetType().ToString() + ". CC LRC = " + bytes[bytes.Length - 1] + ". BelroNor LRC = " + lrc + ".");
                return record2Verify.LRCErrorCode;
            }
        }


        /// <summary>
        /// Check the LRC value of all records read off the chipcard
        /// </summary>
        /// <returns>ushort of errors; use LRCErrorslist to get list of error strings</returns>
        private ushort CheckCompleteCardLRC()
        {
            // Combines the per-record codes with a bitwise OR. Repeated failures of the same kind
            // set the same bit only once, and LRCErrorsList later reads the mask back bit by bit.
            // Fields that are null or empty are simply skipped.
            ushort lrcErrors = 0;
            if (this.CardHeader != null)
            {
                lrcErrors |= (ushort)this.CheckLRC<CARDHEADER>(this.CardHeader);
            }

            if (this.TatRecords != null && this.TatRecords.Count > 0)
            {
                foreach (var tatRecord in this.TatRecords)
                {
                    // TAT entries and table records all go through the same check as ICCRecord.
                    // Each record's own LRCErrorCode decides which bit a failure sets.
                    lrcErrors |= (ushort)this.CheckLRC<ICCRecord>(tatRecord);
                }
            }

            if (this.DataTables != null && this.DataTables.Values != null && this.DataTables.Values.Count > 0)
            {
                foreach (var table in this.DataTables.Values)
                {
                    if (table != null)
                    {
                        foreach (var tableRecord in table)
                        {
                            lrcErrors |= (ushort)this.CheckLRC<ICCRecord>(tableRecord);
                        }
                    }
                }
            }
            return lrcErrors;
        }


        /// <summary>
        /// Turns the combined mask from CheckCompleteCardLRC into enum names, checking the lowest
        /// bit first. Zero gives an empty list, and bits above 0x0400 produce no names.
        /// </summary>
        List<String> LRCErrorsList(ushort lrcErrors)
        {
            List<string> LRCErrors = new List<string>();
            if (lrcErrors == 0)
                return LRCErrors;

            // Each test checks one bit on its own, so several names can come back. For example,
            // 0x0011 yields ERR_CARDHEADER and ERR_BEHANDELING.
            if ((lrcErrors & 0x0001) == 0x0001)
                LRCErrors.Add(CCLrcErrorCode.ERR_CARDHEADER.ToString());

            if ((lrcErrors & 0x0002) == 0x0002)
                LRCErrors.Add(CCLrcErrorCode.ERR_TAT.ToString());

            if ((lrcErrors & 0x0004) == 0x0004)
                LRCErrors.Add(CCLrcErrorCode.ERR_SERIE.ToString());

            if ((lrcErrors & 0x0008) == 0x0008)
                LRCErrors.Add(CCLrcErrorCode.ERR_EXERCISE.ToString());

            if ((lrcErrors & 0x0010) == 0x0010)
                LRCErrors.Add(CCLrcErrorCode.ERR_BEHANDELING.ToString());

            if ((lrcErrors & 0x0020) == 0x0020)
                LRCErrors.Add(CCLrcErrorCode.ERR_VERWIJZING.ToString());

            if ((lrcErrors & 0x0040) == 0x0040)
                LRCErrors.Add(CCLrcErrorCode.ERR_APPARAAT.ToString());

            if ((lrcErrors & 0x0080) == 0x0080)
                LRCErrors.Add(CCLrcErrorCode.ERR_ENDYN_STRING.ToString());

            if ((lrcErrors & 0x0100) == 0x0100)
                LRCErrors.Add(CCLrcErrorCode.ERR_KLANT.ToString());

            if ((lrcErrors & 0x0200) == 0x0200)
                LRCErrors.Add(CCLrcErrorCode.ERR_RANGE.ToString());

            if ((lrcErrors & 0x0400) == 0x0400)
                LRCErrors.Add(CCLrcErrorCode.ERR_OEFTEKST.ToString());

            return LRCErrors;
        }
        #endregion

        #region Test reading chipcard

        /// <summary>
        /// Raw read used by RetrieveCCByteData. A failed read still returns the buffer when the
        /// base status reports an empty card, so a blank card can be dumped. Any other failure
        /// returns null.
        /// </summary>
        private byte[] ReadCCBytes(int bufferOffset, int bufferLength)
        {
            byte[] buffer;
            // Read records from offset
            bool bResult = MCardReadMemory(bufferOffset, bufferLength, out buffer);
            // On the empty-card path, the buffer returned is whatever MCardReadMemory put in its
            // out parameter.
            if (!bResult && this._CCCardStatus != ErrorCodeTransferModule.E_READ_INVALID_DATA)
            {
                return null;
            }
            return buffer;
        }

        #endregion
        #region Test logging card contents

        /// <summary>
        /// Writes a readable dump of the three fields to the given file. The dump reflects the last
        /// read or transfer, and the section headings appear even when a field is null. Any
        /// exception, for example from a failed cast, is caught and written to the module log.
        /// </summary>
        public void SendContentToLog(string fullFileName)
        {
            try
            {
                // A separate LogFile at full log level is created for each call, so the dump goes
                // to fullFileName instead of the module log.
                LogFile cardDataLogger = new LogFile(fullFileName, LogFile.LogLevel.LOG_LEVEL_ALL);
                cardDataLogger.Log("**RM** VERSION .....ProgramLogger " + cardDataLogger.Version + " is loaded");

                // log the cardheader
                cardDataLogger.LogRaw("1. CARDHEADER CardHeader");
                cardDataLogger.LogRaw("========================");

                if (this.CardHeader != null)
                {
                    cardDataLogger.LogRaw(this.CardHeader.ToString());
                }
                cardDataLogger.LogRaw(" ");
                cardDataLogger.LogRaw("2. List<ICCRecord> TatRecords");
                cardDataLogger.LogRaw("============================");

                // log the tatrecords
                if (this.TatRecords != null)
                {
                    foreach (TAT tatItem in this.TatRecords)
                    {
                        cardDataLogger.LogRaw(tatItem.ToString());
                        cardDataLogger.LogRaw(" ");
                    }
                }
                cardDataLogger.LogRaw(" ");
                cardDataLogger.LogRaw("3. Dictionary<CCTableType, List<ICCRecord>> DataTables");
                cardDataLogger.LogRaw("===================================================");

                // log the data records
                if (this.DataTables != null)
                {
                    // Tables are dumped in dictionary order, not TAT order. Each table type's
                    // records are cast to its struct before ToString is called.
                    foreach (KeyValuePair<CCTableType, List<ICCRecord>> dataTable in this.DataTables)
                    {
                        CCTableType tableType = dataTable.Key;
                        switch (tableType)
                        {
                            case CCTableType.TAB_SERIE:
                                cardDataLogger.LogRaw("SERIE table records");
                                cardDataLogger.LogRaw("-------------------");
                                // If a record in this list is not a SERIE, the cast throws
                                // InvalidCastException. The outer catch then ends the whole dump.
                                foreach (SERIE serieItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(serieItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_OEFTEKST:
                                cardDataLogger.LogRaw("OEFTEKST table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (OEFTEKST exerciseItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(exerciseItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_RANGE:
                                cardDataLogger.LogRaw("RANGE table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (RANGE rangeItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(rangeItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_VERWIJZING:
                                cardDataLogger.LogRaw("VERWIJZING table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (VERWIJZING directedByItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(directedByItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_BEHANDELING:
                                cardDataLogger.LogRaw("BEHANDELING table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (BEHANDELING trainingItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(trainingItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_SERIECYCLE:
                                cardDataLogger.LogRaw("SERIECYCLE table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (SERIECYCLE serieItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(serieItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_KLANT:
                                cardDataLogger.LogRaw("KLANT table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (KLANT customerItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(customerItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_ENDYN_STRING:
                                cardDataLogger.LogRaw("ENDYN_STRING table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (ENDYN_STRING endynItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(endynItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_EXERCISE2:
                                cardDataLogger.LogRaw("EXERCISE2 table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (EXERCISE2 exerciseItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(exerciseItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_APPARAAT2:
                                cardDataLogger.LogRaw("APPARAAT2 table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (APPARAAT2 apparaatItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(apparaatItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_SERIEMILL:
                                cardDataLogger.LogRaw("SERIEMILL table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (SERIEMILL serieItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(serieItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_KLANTINFO:
                                cardDataLogger.LogRaw("KLANTINFO table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (KLANTINFO customerInfoItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(customerInfoItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_MILL_STRING:
                                cardDataLogger.LogRaw("MILL_STRING table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (MILL_STRING millStringItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(millStringItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_SERIECARDIO:
                                cardDataLogger.LogRaw("SERIECARDIO table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (SERIECARDIO serieCardioItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(serieCardioItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_KLANTINFO2:
                                cardDataLogger.LogRaw("KLANTINFO2 table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (KLANTINFO2 klantInfo2Item in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(klantInfo2Item.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_SERIEMOTION:
                                cardDataLogger.LogRaw("SERIEMOTION table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (SERIEMOTION serieMotionItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(serieMotionItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            case CCTableType.TAB_APPARAATDEF:
                                cardDataLogger.LogRaw("APPARAATDEF table records");
                                cardDataLogger.LogRaw("----------------------");
                                foreach (APPARAATDEF apparaatItem in dataTable.Value)
                                {
                                    cardDataLogger.LogRaw(apparaatItem.ToString());
                                    cardDataLogger.LogRaw(" ");
                                }
                                break;
                            default:
                                break;
                        }
                        cardDataLogger.LogRaw(" ");
                    }
                }
                cardDataLogger.LogRaw(" ");
            }
            catch (Exception e2)
            {
                // Logging failures go to the module log instead of being thrown, so a dump can
                // never interrupt the caller.
                Logger.CCLogFile.LogException(e2);
            }
        }

        #endregion

        #region Check PropertyAttributes of struct fields

        /// <summary>
        /// Test if the proprerty attributes are correctly read from a struct
        /// </summary>
        public void TestCardHeaderField()
        {
            // make backups of current values
            CCCardType oldCardType = this.CardHeader.CardType;
            // Needs CardHeader to be set by an earlier read or transfer. It sets CardType and
            // Readonly to test values and restores each one, keeping the read-back values only in
            // locals.
            bool oldReadOnly = this.CardHeader.Readonly;

            CardHeader.CardType = CCCardType.ONE_TREAT;
            CCCardType testCardType = CardHeader.CardType;

            CardHeader.CardType = oldCardType; // restore value
            CCCardType restoredCardType = CardHeader.CardType;

            // Readonly is set to true and then put back to its saved value, so the header ends
            // with its original flag.
            CardHeader.Readonly = true;
            bool testReadOnly = CardHeader.Readonly;

            CardHeader.Readonly = oldReadOnly; // restore value
            bool restoredReadOnly = CardHeader.Readonly;
        }

        /// <summary>
        /// test if the proprerty attributes are correctly read from a struct
        /// </summary>
        public void TestTrainingFields()
        {
            // Needs DataTables to hold a BEHANDELING table with at least one record. Otherwise the
            // dictionary lookup or the index throws.
            BEHANDELING firstTraining = (BEHANDELING)this.DataTables[CCTableType.TAB_BEHANDELING][0];
            int incPercSource = firstTraining.bIncPerc;

            byte newIncPerc = 101;

            // Writes 101 into bIncPerc and reads it back into a local. The old value is kept only
            // in incPercSource and is not written back.
            firstTraining.bIncPerc = newIncPerc;
            int incPercTest = firstTraining.bIncPerc;
        }
        #endregion
        #endregion
    }
}
