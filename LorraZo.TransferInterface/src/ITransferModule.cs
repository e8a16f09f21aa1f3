/*
 * Defines the contract for a pluggable transfer module that writes ExportDataList contents to a
 * card, reads them back, formats the card and handles raw card bytes. Because it extends
 * IDisposable, implementations are disposed after use.
 */
using System;
using System.Collections.Generic;
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Defines a method for different types of transfer modules, communicating with the electronic cartridge.
    /// </summary>
    public interface ITransferModule : IDisposable
    {
        #region Public methods
        /// <summary>
        /// Nearly every operation reports its outcome as an ErrorCodeTransferModule, and data comes
        /// back through out parameters.
        /// </summary>
        ErrorCodeTransferModule InitialiseTransferModule();
        ErrorCodeTransferModule ValidateForTransfer();
        ErrorCodeTransferModule TransferData(ExportDataList transferData);


        ErrorCodeTransferModule ValidateForRetrieval();
        ErrorCodeTransferModule RetrieveData(out ExportDataList transferData);
        ErrorCodeTransferModule SetDataRetrieved();

        ErrorCodeTransferModule CancelDataRetrieved();
        ErrorCodeTransferModule RetrieveCCByteData(out byte[] bytes);

        /// <summary>
        /// Besides the data, it reports through cardCorrupt whether the card was judged corrupt.
        /// </summary>
        ErrorCodeTransferModule ForceRetrieveData(out ExportDataList transferData, out bool cardCorrupt);

        List<string> ListTransferModules(out ErrorCodeTransferModule status);
        ErrorCodeTransferModule FormatCard();
        ErrorCodeTransferModule WriteByteArrayToCard(byte[] writeBuffer, int CCDataByteCount);
        void SendContentToLog(string fullFileName);
        #endregion
    }
}
