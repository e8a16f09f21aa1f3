/*
 * Deletes, lists and checks favourite training plans through the BelroNorEntities context inherited
 * from GenericRepository. DeleteTrainingByName turns a name into an ID and passes it to
 * DeleteTraining. DeleteTraining asks GetOrderedSeriesList for each item's series by type, then
 * removes series, then items, then the plan. Every method catches all exceptions, logs them to
 * ErrorLogFile and returns false, null or DBError, so callers see failures only through return
 * values.
 */
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Data.Entity.Core;
using static LorraZo.Controller.Logger;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// All members work on the base class's Context, so Remove calls and reads here only touch
    /// tracked entities; deletions reach the database only when that context's SaveChanges runs.
    /// </summary>
    public class FavTrainingRepository : GenericRepository<FavTraining>, IFavTrainingRepository
    {
        public FavTrainingRepository(BelroNorEntities context) : base(context)
        { }
        
        public bool DeleteTrainingByName(string name)
        {
            try
            {
                // Projecting to FavTrainingID makes FirstOrDefault give 0 rather than null for an
                // unknown name, so DeleteTraining(0) finds nothing (unless a row has ID 0) and the
                // call returns true. With duplicate names only the first row returned is deleted.
                int trainingID = Context.FavTrainings.Where(t => t.Name == name).Select(t => t.FavTrainingID).FirstOrDefault();
                bool isSuccessful = DeleteTraining(trainingID);
                return isSuccessful;

            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }

        public bool DeleteTraining(int trainingID)
        {
            try
            {
                FavTraining entityFromDb = Context.FavTrainings.Find(trainingID);

                // A missing plan counts as already deleted, so a second delete of the same ID also
                // returns true.
                if (entityFromDb == null)
                {
                    return true;
                }

                // Copied to a list because each Remove fixes up the navigation collections, which
                // would otherwise change while the loops below enumerate them.
                List<FavTrainingItem> trainingItems = entityFromDb.fav_trainingitems.ToList();
                foreach (FavTrainingItem item in trainingItems)
                {
                    // The series type comes from the exercise's machine: a machine whose Series
                    // converts to SERIES_CARDIO sends the item down the cardio branch. A missing
                    // exercise or machine throws here, and the catch makes the whole call return
                    // false.
                    SeriesType seriesType = SeriesTypeConversion.Convert(Context.exercises.Find(item.ExerciseID).machine.Series);
                    List<IFavSerie> listSeries;
                    ErrorCodeApp result = GetOrderedSeriesList(item.FavTrainingItemID, seriesType, out listSeries);

                    // GetOrderedSeriesList answers Successful with a null list for a non-positive
                    // ID or an unhandled type, hence the null check.
                    if (result == ErrorCodeApp.NONE && listSeries != null)
                    {
                        // Each branch casts to the concrete series class for its type. Types
                        // without a case here, such as motion, are left alone in this loop; motion
                        // series are removed through the motion items below.
                        switch (seriesType)
                        {
                            case SeriesType.SERIES_STRENGTH:
                                foreach (IFavSerie serie in listSeries)
                                {
                                    FavStrengthSerie delSerie = (FavStrengthSerie)serie;
                                    Context.FavStrengthSeries.Remove(delSerie);
                                }
                                break;

                            case SeriesType.SERIES_CARDIO:
                                foreach (IFavSerie serie in listSeries)
                                {
                                    FavCardioSerie delSerie = (FavCardioSerie)serie;
                                    Context.FavCardioSeries.Remove(delSerie);
                                }
                                break;

                            case SeriesType.SERIES_MILL:
                                foreach (IFavSerie serie in listSeries)
                                {
                                    FavMillSerie delSerie = (FavMillSerie)serie;
                                    Context.FavMillSeries.Remove(delSerie);
                                }
                                break;
                        }
                    }
                }

                // Items are removed only after all their series, children before parents, and the
                // same order is used for motion items.
                foreach (FavTrainingItem item in trainingItems)
                {
                    Context.FavTrainingItems.Remove(item);
                }

                // Motion series are read straight from each item's fav_motionserieses, since
                // deletion needs no SeqNr ordering.
                List<FavMotionTrainingItem> motionItems = entityFromDb.fav_motiontrainingitems.ToList();
                foreach (FavMotionTrainingItem motionItem in motionItems)
                {
                    List<FavMotionSerie> motionSeries = motionItem.fav_motionserieses.ToList();
                    foreach (FavMotionSerie motionSerie in motionSeries)
                    {
                        Context.FavMotionSeries.Remove(motionSerie);
                    }
                }

                foreach (FavMotionTrainingItem motionItem in motionItems)
                {
                    Context.FavMotionTrainingItems.Remove(motionItem);
                }

                //delete training
                Context.FavTrainings.Remove(entityFromDb);

                return true;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }

        public ErrorCodeApp GetTrainings(out List<IFavTraining> trainings)
        {
            try
            {
                trainings = Context.FavTrainings.ToList<IFavTraining>();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                trainings = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                trainings = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        public List<ITrainingItem> GetTrainingItemListOrderedBySeqNr(int trainingID)
        {
            try
            {
                // A trainingID with no plan makes Find return null and the property access throw,
                // which the catch turns into a null result. The second Find is served from the
                // context once the first has loaded the entity.
                List<ITrainingItem> trainingItems = Context.FavTrainings.Find(trainingID).fav_trainingitems.ToList<ITrainingItem>();
                List<ITrainingItem> motionItems = Context.FavTrainings.Find(trainingID).fav_motiontrainingitems.ToList<ITrainingItem>();
                List<ITrainingItem> allTrainingItems = new List<ITrainingItem>();
                allTrainingItems.AddRange(trainingItems);
                allTrainingItems.AddRange(motionItems);
                // Both item kinds are merged and sorted by SeqNr: regular items 1 and 3 plus a
                // motion item 2 come back as 1, 2, 3. OrderBy is stable, so on a tie the regular
                // item stays first.
                List<ITrainingItem> items = allTrainingItems.OrderBy(t => t.SeqNr).ToList<ITrainingItem>();
                return items;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public ErrorCodeApp GetOrderedSeriesList(int TrainingItemID, SeriesType seriesType, out List<IFavSerie> orderedItems)
        {
            // IDs of zero or below are logged and answered with Successful and a null list, not
            // DBError, so callers must check the list as well as the code.
            if (TrainingItemID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " + this + ": GetOrderedSeriesList(): TrainingItemID=" + TrainingItemID);
                orderedItems = null;
                return ErrorCodeApp.NONE;
            }
            
            try
            {
                // For strength, cardio and mill the ID is looked up in FavTrainingItems, but for
                // motion in FavMotionTrainingItems, so it must belong to the table matching
                // seriesType. An ID not found there makes Find return null and ends in DBError.
                switch (seriesType)
                {
                    case SeriesType.SERIES_STRENGTH:
                        ICollection<FavStrengthSerie> strengthSeries = Context.FavTrainingItems.Find(TrainingItemID).fav_strengthserieses;
                        orderedItems = strengthSeries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;

                    case SeriesType.SERIES_CARDIO:
                        ICollection<FavCardioSerie> cardioSeries = Context.FavTrainingItems.Find(TrainingItemID).fav_cardioserieses;
                        orderedItems = cardioSeries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;

                    case SeriesType.SERIES_MILL:
                        ICollection<FavMillSerie> millSeries = Context.FavTrainingItems.Find(TrainingItemID).fav_millserieses;
                        orderedItems = millSeries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;

                    case SeriesType.SERIES_MOTION:
                        ICollection<FavMotionSerie> motionSeries = Context.FavMotionTrainingItems.Find(TrainingItemID).fav_motionserieses;
                        orderedItems = motionSeries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;

                    // Undefined or any other type also gives Successful with a null list.
                    default:
                        orderedItems = null;
                        break;
                }
                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                orderedItems = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                orderedItems = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        public bool FavTrainingExists()
        {
            try
            {
                // Any single plan is enough. A query error also gives false, so false does not
                // prove the table is empty.
                FavTraining entityFromDb = Context.FavTrainings.FirstOrDefault<FavTraining>();
                return (entityFromDb != null);
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }

        public bool FavTrainingNameExists(string name)
        {
            try
            {
                // The name comparison runs in the database, so matching follows the column's
                // collation.
                FavTraining entityFromDb = Context.FavTrainings.Where(f => f.Name == name).FirstOrDefault<FavTraining>();
                return (entityFromDb != null);
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }
    }
}
