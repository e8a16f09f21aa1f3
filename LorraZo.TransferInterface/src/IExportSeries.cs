namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Interface equal to all series types
    /// </summary>
    public interface IExportSeries
    {
        #region Public properties
        /// <summary>
        /// Sequence nr
        /// </summary>
        int SeqNr { get;}
        #endregion       
    }
}
