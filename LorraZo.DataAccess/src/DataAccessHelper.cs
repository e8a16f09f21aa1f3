/*
 * Sends a request for a training item's ordered series to the repository that holds that kind of
 * item, chosen by the item's runtime type. Each call opens its own UnitOfWork and disposes it
 * before returning. Every repository error, bad input or unhandled type becomes a null list, so
 * callers cannot tell an error from a missing item.
 */
using System.Collections.Generic;

using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess
{
	public class DataAccessHelper
	{
		#region Static Methods

		public static List<IFavSerie> GetOrderedSeriesList(ITrainingItem trainingItem, SeriesType seriesType)
		{
			// A null item and a non-positive ID are logged as broken preconditions and answered
			// with null before any unit of work is created.
			if (trainingItem == null)
			{
				ErrorLogFile.LogRaw("Precondition FAILED: DataAccessHelper.GetOrderedSeriesList(): (trainingItem == null)");
				return null;
			}

			if (trainingItem.TrainingItemID <= 0)
			{
				ErrorLogFile.LogRaw("Precondition FAILED: DataAccessHelper.GetOrderedSeriesList(): TrainingItemID=" + trainingItem.TrainingItemID);
				return null;
			}

			ErrorCodeApp errorCode;

            int trainingItemID = trainingItem.TrainingItemID;

			// The plain and motion variant of each item kind share one repository, which receives
			// only the item's ID and the series type.
			if (trainingItem is FavTrainingItem || trainingItem is FavMotionTrainingItem)
			{
				using (UnitOfWork unitOfWork = new UnitOfWork())
				{
                    List<IFavSerie> orderedItems;
					errorCode = unitOfWork.FavTrainings.GetOrderedSeriesList(trainingItemID, seriesType, out orderedItems);
					return errorCode == ErrorCodeApp.NONE ? orderedItems : null;
				}
			}
			else if (trainingItem is ConceptTrainItem || trainingItem is ConceptMotionTrainItem)
			{
                // The try/finally does what the using block above does: the unit of work is
                // disposed even when the repository call throws.
                UnitOfWork unitOfWork = new UnitOfWork();
                try
                {
				    List<IFavSerie> orderedItems;
                    errorCode = unitOfWork.Patients.GetOrderedConceptItemSeriesList(trainingItemID, seriesType, out orderedItems);
				    return errorCode == ErrorCodeApp.NONE ? orderedItems : null;
                }
                finally
                {
                    unitOfWork.Dispose();
                }
			}
            else if (trainingItem is TrainingItem || trainingItem is MotionTrainingItem)
            {
                UnitOfWork unitOfWork = new UnitOfWork();
                try
                {
                    List<IFavSerie> orderedItems;
                    errorCode = unitOfWork.Trainings.GetOrderedSeriesList(trainingItemID, seriesType, out orderedItems);
                    return errorCode == ErrorCodeApp.NONE ? orderedItems : null;
                }
                finally
                {
                    unitOfWork.Dispose();
                }
            }

			else if (trainingItem is QuickstartTrainItem)
			{
                UnitOfWork unitOfWork = new UnitOfWork();
                try
                {
				    List<IFavSerie> orderedItems;
                    errorCode = unitOfWork.QuickstartTrainings.GetOrderedSeriesList(trainingItemID, seriesType, out orderedItems);
				    return errorCode == ErrorCodeApp.NONE ? orderedItems : null;
                }
                finally
                {
                    unitOfWork.Dispose();
                }
			}

			// A type that matches none of the branches gives null without a log entry.
			return null;
		}

		#endregion
	}
}
