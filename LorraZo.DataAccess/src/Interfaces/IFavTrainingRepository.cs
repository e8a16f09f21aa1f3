using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access of the favorite trainings.
    /// </summary>
    public interface IFavTrainingRepository : IGenericRepository<FavTraining>
    {
        /// <summary>
        /// Deletes a training and all connected items from the database.
        /// </summary>
        /// <param name="name">The name of the training.</param>
        /// <returns>True, if successful, else false.</returns>
        bool DeleteTrainingByName(string name);

        /// <summary>
        /// Deletes a training and all connected items from the database.
        /// </summary>
        /// <param name="trainingID">The ID of the training to delete.</param>
        /// <returns>True, if successful, else false.</returns>
        bool DeleteTraining(int trainingID);

        /// <summary>
        /// Get all defined trainings.
        /// </summary>
        /// <param name="trainings">When the method returns contains a list of all trainings.</param>
        ErrorCodeApp GetTrainings(out List<IFavTraining> trainings);

        /// <summary>
        /// Gets all the training items for a specific training, ordered by ascending sequence number.
        /// </summary>
        /// <param name="trainingID">Specifies the ID of the training.</param>
        List<ITrainingItem> GetTrainingItemListOrderedBySeqNr(int trainingID);

        /// <summary>
        /// Gets the list of training series(BW,adj) for a given trainitem.
        /// The item is returned in the order given by the sequence number.
        /// </summary>
        /// <param name="TrainingItemID">Specifies the training whose series are to be read.</param>
        /// <param name="orderedItems">When the method returns, contains the list of series.</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetOrderedSeriesList(int TrainingItemID, SeriesType seriesType, out List<IFavSerie> orderedItems);

        /// <summary>
        /// Checks if at least a training exists.
        /// </summary>
        /// <returns>True, if at least one exists, else false.</returns>
        bool FavTrainingExists();

        /// <summary>
        /// Check whether a favorite traning name is already used.
        /// </summary>
        /// <param name="name">The name to be checked.</param>
        /// <returns>True, if it exists in the table, else false.</returns>
        bool FavTrainingNameExists(string name);
    }
}
