using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System.Collections.Generic;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the QuickstartTrainingItem and QuickstartTrainingName table of the DB.
    /// </summary>
    public interface IQuickstartTrainingRepository : IGenericRepository<QuickstartTrainItem>
    {
        /// <summary>
        /// Return a list of all quickstart names.
        /// <param name="quickstartNames">When the method returns, contains a list of quickstart names.</param>
        /// </summary>
        ErrorCodeApp GetQuickstartNames(out List<QuickstartName> quickstartNames);

        /// <summary>
        /// Return a list of all quickstarts.
        /// <param name="quickstarts">When the method returns, contains a list of quickstarts.</param>
        /// </summary>
        ErrorCodeApp GetQuickstarts(out List<QuickstartTrainItem> quickstarts);

        /// <summary>
        /// Gets a quickstart for a given quickstart ID.
        /// <param name="quickstartID">Specifies the quickstart ID of the quickstart.</param>
        /// <param name="quickstart">When the method returns, contains the quickstart with the given ID.</param>
        /// </summary>
        ErrorCodeApp GetQuickstart(int quickstartID, out QuickstartTrainItem quickstart);

        /// <summary>
        /// Gets the list of quickstart strength series for a given quickstart training item.
        /// The item is returned in the order given by the sequence number.
        /// </summary>
        /// <param name="quickstartID">Specifies the quickstart ID whose series are to be read.</param>
        /// <param name="seriesType">Specifies the series type.</param>
        /// <param name="orderedItems">When the method returns, contains the list of series.</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetOrderedSeriesList(int quickstartID, SeriesType seriesType, out List<IFavSerie> orderedItems);
    }
}
