/*
 * Wraps the Entity Framework context for Training rows and their two item kinds, TrainingItem and
 * MotionTrainingItem, each holding its own series. Queries filter trainings by IndicationID and
 * order them by SeqNr or CreationDate, and they treat the Started and Done activity states as
 * having results. Deletes and edits only change entities tracked by Context, and no method here
 * saves, so the changes persist only when the context is saved afterwards. Nearly every method
 * checks its ID first and logs a precondition message for a non-positive value. Exceptions are
 * logged and turned into an error code, false, 0 or null instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System.Data;
using LorraZo.Model;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// Repository for Training entities, built on GenericRepository, which supplies Context. The
    /// switch statements below map SeriesType to storage: SERIES_STRENGTH, SERIES_CARDIO and SERIES_MILL series
    /// hang off a TrainingItem as strength_serieses, cardio_serieses and mill_serieses. Motion
    /// series hang off a MotionTrainingItem as motion_serieses.
    /// </summary>
    public class TrainingRepository : GenericRepository<Training>, ITrainingRepository
    {
        /// <summary>
        /// Hands the context to the base class. Every query and edit below goes through this one
        /// context, so tracked changes made by several methods are saved together.
        /// </summary>
        public TrainingRepository(LorraZo.DataAccess.Model.BelroNorEntities context)
            : base(context)
        { }

        /// <summary>
        /// Reports through exists whether a Training row has this key, using Find, which looks at
        /// tracked entities before it queries the database. The return code separates a failed
        /// lookup (DatabaseError with exists false) from a real absence (OK with exists false).
        /// </summary>
        public ErrorCodeApp TrainingExists(int trainingID, out bool exists)
        {
            // A non-positive ID cannot be a stored key here. It is answered as "does not exist"
            // with OK, and unlike most methods in this class it is not logged.
            if (trainingID <= 0)
            {
                exists = false;
                return ErrorCodeApp.NONE;
            }
            try
            {
                exists = (Context.Trainings.Find(trainingID) != null);
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                // EntityException and every other exception are handled the same way throughout
                // this class: the exception is logged and the method's failure value is returned.
                ErrorLogFile.LogException(e);
                exists = false;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                exists = false;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Marks every TrainingItem and MotionTrainingItem of one training, with the series rows
        /// under them (the schema does not cascade), for removal and leaves the Training row in
        /// place. If no row has this ID, reading its items throws, and the catch returns false.
        /// </summary>
        public bool DeleteTrainingItems(int trainingID)
        {
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": DeleteTrainingItems(): " +
                          "trainingID=" + trainingID);
                return false;
            }
            try
            {
                Training training = Context.Trainings.Find(trainingID);
                // Each collection is copied with ToList before removing. Removing an item from
                // Context also drops it from the training's navigation collection, and changing a
                // collection while foreach walks it throws.
                List<TrainingItem> trainingItemsToDelete = training.training_items.ToList<TrainingItem>();
                foreach (TrainingItem titem in trainingItemsToDelete)
                {
                    Context.StrengthSeries.RemoveRange(titem.strength_serieses.ToList());
                    Context.CardioSeries.RemoveRange(titem.cardio_serieses.ToList());
                    Context.MillSeries.RemoveRange(titem.mill_serieses.ToList());
                    Context.TrainingItems.Remove(titem);
                }
                List<MotionTrainingItem> motionTItemsToDelete = training.motiontraining_items.ToList<MotionTrainingItem>();
                foreach (MotionTrainingItem titem in motionTItemsToDelete)
                {
                    Context.MotionSeries.RemoveRange(titem.motion_serieses.ToList());
                    Context.MotionTrainingItems.Remove(titem);
                }
                return true;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Removes a training and everything under it, bottom-up: the series of each TrainingItem,
        /// then those items, then the series of each MotionTrainingItem, then those items, and last
        /// the Training. If no training has this ID, it returns true, because there is nothing to
        /// delete.
        /// </summary>
        public bool DeleteTraining(int trainingID)
        {
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": DeleteTraining(): " +
                          "trainingID=" + trainingID);
                return false;
            }
            try
            {
                ErrorCodeApp errCode;
                Training training = Context.Trainings.Find(trainingID);
                if (training == null)
                    return true;
                List<TrainingItem> trainingItemsToDelete = training.training_items.ToList<TrainingItem>();
                foreach (TrainingItem titem in trainingItemsToDelete)
                {
                    // The item's series type comes from its exercise's machine
                    // (Context.exercises.Find(ExerciseID).machine.Series, converted to
                    // SeriesType). That type decides which collection GetOrderedSeriesList reads
                    // and which DbSet the series are removed from.
                    SeriesType ST = SeriesTypeConversion.Convert(Context.exercises.Find(titem.ExerciseID).machine.Series);
                    List<IFavSerie> orderedSeries;
                    errCode = GetOrderedSeriesList(titem.TrainingItemID, ST, out orderedSeries);
                    // When the series lookup does not return OK, or returns no list, this item's
                    // series are left alone, but the item itself is still removed in the next
                    // loop.
                    if ((errCode == ErrorCodeApp.NONE) && (orderedSeries != null))
                        switch (ST)
                        {
                            case SeriesType.SERIES_STRENGTH:
                                foreach (IFavSerie serie in orderedSeries)
                                {
                                    // The cast depends on GetOrderedSeriesList having filled the
                                    // list from strength_serieses for SERIES_STRENGTH. Each case
                                    // below pairs the collection read for that type with the
                                    // matching DbSet.
                                    StrengthSerie strengthSerie = (StrengthSerie)serie;
                                    Context.StrengthSeries.Remove(strengthSerie);
                                }
                                break;
                            case SeriesType.SERIES_CARDIO:
                                foreach (IFavSerie serie in orderedSeries)
                                {
                                    CardioSerie cardioSerie = (CardioSerie)serie;
                                    Context.CardioSeries.Remove(cardioSerie);
                                }
                                break;
                            case SeriesType.SERIES_MILL:
                                foreach (IFavSerie serie in orderedSeries)
                                {
                                    MillSerie millSerie = (MillSerie)serie;
                                    Context.MillSeries.Remove(millSerie);
                                }
                                break;
                        }
                }
                // Items are removed only after the loop above has handled the series of every
                // item.
                foreach (TrainingItem titem in trainingItemsToDelete)
                {
                    Context.TrainingItems.Remove(titem);
                }
                List<MotionTrainingItem> motionTItemsToDelete = training.motiontraining_items.ToList<MotionTrainingItem>();
                foreach (MotionTrainingItem titem in motionTItemsToDelete)
                {
                    // Motion series are read straight from each item's motion_serieses and copied
                    // to a list before removal; GetOrderedSeriesList is not used for them.
                    List<MotionSerie> items = titem.motion_serieses.ToList<MotionSerie>();
                    foreach (MotionSerie i in items)
                    {
                        Context.MotionSeries.Remove(i);
                    }
                }
                foreach (MotionTrainingItem titem in motionTItemsToDelete)
                {
                    Context.MotionTrainingItems.Remove(titem);
                }
                // The Training is removed last, after every row that refers to it.
                Context.Trainings.Remove(training);
                return true;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Returns all Training entities of one indication as tracked entities, sorted by SeqNr
        /// ascending. The sort runs in the SQL query. An indication without trainings gives an
        /// empty list; a bad ID or a failure gives null.
        /// </summary>
        public List<Training> GetOrderedTrainingsByIndicationID(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetOrderedTrainingsByIndicationID(): " +
                          "indicationID=" + indicationID);
                return null;
            }
            try
            {
                List<Training> orderedTrainings = (from t in Context.Trainings
                                                   where (t.IndicationID == indicationID)
                                                   orderby t.SeqNr
                                                   select t).ToList(); ;
                return orderedTrainings;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Selects and orders the same rows as GetOrderedTrainingsByIndicationID, but projects each
        /// one into a Session holding only ID, SeqNr, ActivityStateID and CreationDate. A
        /// projection into a non-entity type is not tracked by Context, so editing these Session
        /// objects changes nothing in the database.
        /// </summary>
        public List<Session> GetOrderedSessionsByIndicationID(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetOrderedSessionsByIndicationID(): " +
                          "indicationID=" + indicationID);
                return null;
            }
            try
            {
                List<Session> orderedSessions = (from s in Context.Trainings
                                                 where (s.IndicationID == indicationID)
                                                 select new Session
                                                 {
                                                     // TrainingID becomes SessionID. Both name the same
                                                     // key, which GetSessionByID accepts back.
                                                     SessionID = s.TrainingID,
                                                     SeqNr = s.SeqNr,
                                                     ActivityStateID = s.ActivityStateID,
                                                     CreationDate = s.CreationDate,
                                                 }).OrderBy(s => s.SeqNr).ToList();
                return orderedSessions;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Builds the same four-field Session for one row found by key. null stands for a bad ID, a
        /// missing row or a failure alike, so the caller cannot tell these apart.
        /// </summary>
        public Session GetSessionByID(int sessionID)
        {
            if (sessionID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetSessionByID(): " +
                          "sessionID=" + sessionID);
                return null;
            }
            try
            {
                Session session = null;
                Training training = Context.Trainings.Find(sessionID);
                if (training != null)
                {
                    session = new Session
                    {
                        SessionID = training.TrainingID,
                        SeqNr = training.SeqNr,
                        ActivityStateID = training.ActivityStateID,
                        CreationDate = training.CreationDate,
                    };
                }
                return session;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }


        /// <summary>
        /// Returns the owning IndicationID through indID, with 0 meaning none. A non-positive
        /// trainingID is logged as a failed precondition but still returns OK with indID 0, the
        /// same answer as for an ID with no row. Only a thrown exception gives DatabaseError.
        /// </summary>
        public ErrorCodeApp GetIndicationIDByTrainingID(int trainingID, out int indID)
        {
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetIndicationIDByTrainingID(): " +
                          "trainingID=" + trainingID);
                indID = 0;
                return ErrorCodeApp.NONE;
            }
            try
            {
                Training training = Context.Trainings.Find(trainingID);
                indID = (training != null ? training.IndicationID : 0);
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                indID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                indID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// True when at least one Training has this IndicationID; FirstOrDefault lets the database
        /// stop at the first match. A bad ID or a failure also gives false, so false alone does not
        /// prove the indication has no trainings.
        /// </summary>
        public Boolean DoesTrainingExistForIndication(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": DoesTrainingExistForIndication(): " +
                          "indicationID=" + indicationID);
                return false;
            }
            try
            {
                Training training = (from t in Context.Trainings
                                     where (t.IndicationID == indicationID)
                                     select t).FirstOrDefault();
                if (training != null)
                    return true;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            // Reached when the query found no training for the indication.
            return false;
        }

        /// <summary>
        /// True when some training of the indication is in the Started or Done activity state, the
        /// states this class counts as having results. Trainings still in Initial do not count.
        /// </summary>
        public Boolean DoResultsExistForIndication(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": DoResultsExistForIndication(): " +
                          "indicationID=" + indicationID);
                return false;
            }
            try
            {
                // The enum values are converted to their stored int IDs before the query. This
                // keeps the where clause to plain int comparisons that LINQ to Entities can
                // translate to SQL, which a call to Convert inside the query could not be.
                int activityStarted = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Started);
                int activityDone = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Done);
                Training training = (from t in Context.Trainings
                                     where (t.IndicationID == indicationID) &&
                                     ((t.ActivityStateID == activityStarted) ||
                                      (t.ActivityStateID == activityDone))
                                     select t).FirstOrDefault();
                if (training != null)
                    return true;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Lists the Started or Done trainings of an indication, oldest first by CreationDate
        /// rather than by SeqNr. A non-positive ID gives OK with a null list, so callers must check
        /// the list as well as the code. An indication with no such trainings gives OK and an empty
        /// list.
        /// </summary>
        public ErrorCodeApp GetDateOrderedTrainingsDoneForInd(int indicationID, out List<Training> orderedTrainings)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetDateOrderedTrainingsDoneForInd(): " +
                          "indicationID=" + indicationID);
                orderedTrainings = null;
                return ErrorCodeApp.NONE;
            }
            try
            {
                int activityStarted = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Started);
                int activityDone = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Done);
                IQueryable<Training> trainings = (from t in Context.Trainings
                                                  where (t.IndicationID == indicationID) &&
                                                  ((t.ActivityStateID == activityStarted) ||
                                                  (t.ActivityStateID == activityDone))
                                                  select t);
                // Trainings with equal CreationDate come back in no defined order, since the sort
                // runs in the database on that one column.
                orderedTrainings = trainings.OrderBy(t => t.CreationDate).ToList<Training>();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                orderedTrainings = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                orderedTrainings = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Collects the exercise IDs used in the Train stage by any of the given trainings, from
        /// both item tables. Duplicates are removed within each table's list, not across them.
        /// Example: TrainingItems of exercises 5, 5 and 7 plus a motion item of exercise 9 give [5,
        /// 7, 9].
        /// </summary>
        public List<int> GetTrainStageExerIDsForTrainings(List<int> trainingIDs)
        {
            if (trainingIDs == null)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                                    this + ": GetTrainStageExerIDsForTrainings(): (trainingIDs == null)");
                return null;
            }
            try
            {
                int trainStage = TrainingStage.Convert(TrainStage.TRAIN_POWER);
                // trainingIDs.Contains inside the query becomes an SQL IN list. An empty
                // trainingIDs list matches nothing and leads to an empty result.
                List<int> exerIDsStrCardioMill = (from i in Context.TrainingItems
                                                  where ((trainingIDs.Contains(i.TrainingID)) &&
                                                          (i.TrainingStageID == trainStage)
                                                         )
                                                  select i.ExerciseID).ToList<int>();
                List<int> exerIDMotion = (from i in Context.MotionTrainingItems
                                          where ((trainingIDs.Contains(i.TrainingID)) &&
                                                  (i.TrainingStageID == trainStage)
                                                )
                                          select i.ExerciseID).ToList<int>();
                // The result starts empty and stays empty when neither table matched. null is
                // returned only for a null argument or a failure.
                List<int> exerIDsList = new List<int>();
                if ((exerIDsStrCardioMill != null) && (exerIDsStrCardioMill.Count > 0))
                {
                    exerIDsList.AddRange(exerIDsStrCardioMill.Distinct().ToList());
                }
                if ((exerIDMotion != null) && (exerIDMotion.Count > 0))
                {
                    exerIDsList.AddRange(exerIDMotion.Distinct().ToList());
                }
                return exerIDsList;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Turns the recorded series of one exercise, in the Train stage of one training, into
        /// IResultSerie values. The exercise's series type decides which item list is read and
        /// which series fields are carried over. An unmatched type gives null; a match whose items
        /// hold no series gives an empty list.
        /// </summary>
        public List<IResultSerie> GetTrainStageResultSeries(int exerID, int trainingID)
        {
            if ((exerID <= 0) || (trainingID <= 0))
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetTrainStageResultSeries(): " +
                          "exerID=" + exerID + ", trainingID=" + trainingID);
                return null;
            }
            try
            {
                int trainStage = TrainingStage.Convert(TrainStage.TRAIN_POWER);
                // Both item tables are filtered on the same training, Train stage and exercise.
                // The switch below reads only one of the two lists.
                List<TrainingItem> trainItems = (from i in Context.TrainingItems
                                                 where ((i.TrainingID == trainingID) &&
                                                         (i.TrainingStageID == trainStage) &&
                                                         (i.ExerciseID == exerID)
                                                       )
                                                 select i).ToList();
                List<MotionTrainingItem> motionItems = (from i in Context.MotionTrainingItems
                                                        where ((i.TrainingID == trainingID) &&
                                                                (i.TrainingStageID == trainStage) &&
                                                                (i.ExerciseID == exerID)
                                                              )
                                                        select i).ToList();
                // Here the type is looked up from the exercise ID through
                // GlobalData.ExerIDTestID_Series, not from the exercise's machine as in
                // DeleteTraining.
                SeriesType seriesType = GlobalData.ExerIDTestID_Series(exerID);
                switch (seriesType)
                {
                    case SeriesType.SERIES_STRENGTH:
                        // SelectMany flattens the series of every matching item into one list, in
                        // the order the items and their series are enumerated; no SeqNr sort is
                        // applied. For strength series, Resistance becomes Load, and Duration and
                        // Reps are copied.
                        List<IResultSerie> irsStrengthList = trainItems.SelectMany((TrainingItem i) => { return i.strength_serieses; },
                            (i, s) => new ResultSerieStrength
                            {
                                Load = s.Resistance,
                                Duration = s.Duration,
                                Reps = s.Reps,
                            }).ToList<IResultSerie>();
                        return irsStrengthList;
                    case SeriesType.SERIES_CARDIO:
                        List<IResultSerie> irsCardioList = trainItems.SelectMany((TrainingItem i) => { return i.cardio_serieses; },
                            (i, s) => new ResultSerieCardio
                            {
                                Distance = s.Distance,
                                Duration = s.Duration,
                                Work = s.Work,
                            }).ToList<IResultSerie>();
                        return irsCardioList;
                    case SeriesType.SERIES_MILL:
                        // Mill series carry Distance, Duration and Work like cardio series and are
                        // returned as ResultSerieCardio.
                        List<IResultSerie> irsMillList = trainItems.SelectMany((TrainingItem i) => { return i.mill_serieses; },
                            (i, s) => new ResultSerieCardio
                            {
                                Distance = s.Distance,
                                Duration = s.Duration,
                                Work = s.Work,
                            }).ToList<IResultSerie>();
                        return irsMillList;
                    case SeriesType.SERIES_MOTION:
                        // Only the Motion case reads motionItems; the three cases above read
                        // trainItems. Motion series are also returned as ResultSerieCardio with
                        // Distance, Duration and Work.
                        List<IResultSerie> irsMotionList = motionItems.SelectMany((MotionTrainingItem i) => { return i.motion_serieses; },
                            (i, s) => new ResultSerieCardio
                            {
                                Distance = s.Distance,
                                Duration = s.Duration,
                                Work = s.Work,
                            }).ToList<IResultSerie>();
                        return irsMotionList;
                }
                return null;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Counts the items in the Warmup, Train and Cooldown stages of one training, adding
        /// TrainingItems and MotionTrainingItems for each stage, for six COUNT queries in all.
        /// Example: 2 warmup items plus 1 warmup motion item give warmupCount 3. Items whose stage
        /// is none of the three are not counted.
        /// </summary>
        public Boolean GetExerciseCountPerStage(int trainingID,
                                                out int warmupCount, out int trainCount, out int cooldownCount)
        {
            int count1, count2;
            // All out values are set before any return, so the early return gives three zeros. If
            // a later query throws, the counts already computed keep their values, the rest stay
            // 0, and false is returned.
            warmupCount = 0;
            trainCount = 0;
            cooldownCount = 0;
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetExerciseCountPerStage(): " +
                          "trainingID=" + trainingID);
                return false;
            }
            try
            {
                // trainStage is reused for each of the three stages in turn.
                int trainStage = TrainingStage.Convert(TrainStage.WARMING_UP);
                count1 = (from i in Context.TrainingItems
                          where ((i.TrainingID == trainingID) &&
                                  (i.TrainingStageID == trainStage)
                                )
                          select i).Count();
                count2 = (from i in Context.MotionTrainingItems
                          where ((i.TrainingID == trainingID) &&
                                  (i.TrainingStageID == trainStage)
                                )
                          select i).Count();
                warmupCount = count1 + count2;

                trainStage = TrainingStage.Convert(TrainStage.TRAIN_POWER);
                count1 = (from i in Context.TrainingItems
                          where ((i.TrainingID == trainingID) &&
                                  (i.TrainingStageID == trainStage)
                                )
                          select i).Count();
                count2 = (from i in Context.MotionTrainingItems
                          where ((i.TrainingID == trainingID) &&
                                  (i.TrainingStageID == trainStage)
                                )
                          select i).Count();
                trainCount = count1 + count2;

                trainStage = TrainingStage.Convert(TrainStage.COOLING_DOWN);
                count1 = (from i in Context.TrainingItems
                          where ((i.TrainingID == trainingID) &&
                                  (i.TrainingStageID == trainStage)
                                )
                          select i).Count();
                count2 = (from i in Context.MotionTrainingItems
                          where ((i.TrainingID == trainingID) &&
                                  (i.TrainingStageID == trainStage)
                                )
                          select i).Count();
                cooldownCount = count1 + count2;
                return true;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// True when the training's FixedOrder field is non-zero. A non-positive ID returns false
        /// without logging, and so do a missing row and a failure, so false can also mean unknown.
        /// </summary>
        public Boolean IsFixedOrder(int trainingID)
        {
            if (trainingID <= 0)
            {
                /* Silent return. */
                return false;
            }
            try
            {
                Training training = Context.Trainings.Find(trainingID);
                if (training == null)
                    return false;
                return ((training.FixedOrder != 0) ? true : false);
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }
        /// <summary>
        /// Merges a training's TrainingItems and MotionTrainingItems into one ITrainingItem list
        /// sorted by SeqNr, so both kinds share one running sequence. Example: items at 1 and 3 and
        /// a motion item at 2 come out as 1, 2, 3. The in-memory OrderBy is stable, so on equal
        /// SeqNr the TrainingItems come before the motion items.
        /// </summary>
        public List<ITrainingItem> GetOrderedTrainItems(int trainingID)
        {
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetOrderedTrainItems(): " +
                          "trainingID=" + trainingID);
                return null;
            }
            try
            {
                // The second Find returns the entity already tracked by the first call instead of
                // querying again. If no training has this ID, the property access throws and the
                // catch returns null.
                List<ITrainingItem> trainingItems = Context.Trainings.Find(trainingID).training_items.ToList<ITrainingItem>();
                List<ITrainingItem> motionItems = Context.Trainings.Find(trainingID).motiontraining_items.ToList<ITrainingItem>();
                List<ITrainingItem> tiLarge = new List<ITrainingItem>();
                tiLarge.AddRange(trainingItems);
                tiLarge.AddRange(motionItems);
                List<ITrainingItem> titems = tiLarge.OrderBy(t => t.SeqNr).ToList<ITrainingItem>();
                return titems;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Merges and sorts like GetOrderedTrainItems but keeps only items whose exercise passes
        /// IsExerciseInGym, which costs one exercise lookup per item. Gaps stay where items were
        /// dropped: SeqNr 1, 2, 3 with item 2 not in the gym gives 1, 3.
        /// </summary>
        public List<ITrainingItem> GetOrderedTrainItemsInGym(int trainingID)
        {
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetOrderedTrainItemsInGym(): " +
                          "trainingID=" + trainingID);
                return null;
            }
            try
            {
                List<ITrainingItem> trainingItems = Context.Trainings.Find(trainingID).training_items.ToList<ITrainingItem>();
                List<ITrainingItem> motionItems = Context.Trainings.Find(trainingID).motiontraining_items.ToList<ITrainingItem>();
                List<ITrainingItem> tiLarge = new List<ITrainingItem>();
                foreach (ITrainingItem item in trainingItems)
                {
                    if (IsExerciseInGym(item.ExerciseID))
                    {
                        tiLarge.Add(item);
                    }
                }
                foreach (ITrainingItem item in motionItems)
                {
                    if (IsExerciseInGym(item.ExerciseID))
                    {
                        tiLarge.Add(item);
                    }
                }
                List<ITrainingItem> titems = tiLarge.OrderBy(t => t.SeqNr).ToList<ITrainingItem>();
                return titems;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Returns one item's series sorted by SeqNr and typed as IFavSerie. seriesType picks both
        /// the table and the collection: SERIES_STRENGTH, SERIES_CARDIO and SERIES_MILL look the ID up in
        /// TrainingItems, and Motion looks it up in MotionTrainingItems. Any other type gives OK
        /// with a null list, and so does a non-positive ID.
        /// </summary>
        public ErrorCodeApp GetOrderedSeriesList(int TrainingItemID, SeriesType seriesType, out List<IFavSerie> orderedItems)
        {
            if (TrainingItemID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetOrderedSeriesList(): " +
                          "TrainingItemID=" + TrainingItemID);
                orderedItems = null;
                return ErrorCodeApp.NONE;
            }
            try
            {
                switch (seriesType)
                {
                    case SeriesType.SERIES_STRENGTH:
                        // If no item has this ID, Find gives null, the property access throws, and
                        // the catch reports DatabaseError.
                        ICollection<StrengthSerie> sseries = Context.TrainingItems.Find(TrainingItemID).strength_serieses;
                        orderedItems = sseries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;
                    case SeriesType.SERIES_CARDIO:
                        ICollection<CardioSerie> cseries = Context.TrainingItems.Find(TrainingItemID).cardio_serieses;
                        orderedItems = cseries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;
                    case SeriesType.SERIES_MILL:
                        ICollection<MillSerie> mseries = Context.TrainingItems.Find(TrainingItemID).mill_serieses;
                        orderedItems = mseries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;
                    case SeriesType.SERIES_MOTION:
                        ICollection<MotionSerie> iseries = Context.MotionTrainingItems.Find(TrainingItemID).motion_serieses;
                        orderedItems = iseries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;
                    default:
                        orderedItems = null;
                        break;
                }
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                orderedItems = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                orderedItems = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Counts one item's series without sorting or copying them, choosing the table and
        /// collection by type as GetOrderedSeriesList does. A bad ID, an unmatched type and a
        /// failure all give 0, the same value as an item with no series.
        /// </summary>
        public int SeriesCount(int TrainingItemID, SeriesType seriesType)
        {
            if (TrainingItemID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": SeriesCount(): " +
                          "TrainingItemID=" + TrainingItemID);
                return 0;
            }
            try
            {
                switch (seriesType)
                {
                    case SeriesType.SERIES_STRENGTH:
                        return Context.TrainingItems.Find(TrainingItemID).strength_serieses.Count;
                    case SeriesType.SERIES_CARDIO:
                        return Context.TrainingItems.Find(TrainingItemID).cardio_serieses.Count;
                    case SeriesType.SERIES_MILL:
                        return Context.TrainingItems.Find(TrainingItemID).mill_serieses.Count;
                    case SeriesType.SERIES_MOTION:
                        return Context.MotionTrainingItems.Find(TrainingItemID).motion_serieses.Count;
                    default:
                        return 0;
                }
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }

        /// <summary>
        /// Returns the highest SeqNr among the indication's trainings, or 0 when it has none.
        /// Adding 1 to the result gives a SeqNr above every existing one. Example: SeqNrs 1, 2 and
        /// 4 give 4.
        /// </summary>
        public int GetLastTrainingSeqNr(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetLastTrainingSeqNr(): " +
                          "indicationID=" + indicationID);
                return 0;
            }
            try
            {
                List<int> allSeqNrs = (from t in Context.Trainings
                                       where (t.IndicationID == indicationID)
                                       select t.SeqNr).ToList<int>();
                // Max throws on an empty sequence, so the count is checked first and an indication
                // without trainings yields 0.
                if ((allSeqNrs != null) && (allSeqNrs.Count() > 0))
                    return allSeqNrs.Max();
                else
                    return 0;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }

        /// <summary>
        /// Works like GetLastTrainingSeqNr, but counts only Started or Done trainings. Example:
        /// Done at SeqNr 1 and 2, Started at 3 and Initial at 4 give 3.
        /// </summary>
        public int GetLastDoneSeqNr(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetLastDoneSeqNr(): " +
                          "indicationID=" + indicationID);
                return 0;
            }
            try
            {
                int activityStarted = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Started);
                int activityDone = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Done);
                IQueryable<Training> trainings = (from t in Context.Trainings
                                                  where (t.IndicationID == indicationID) &&
                                                  ((t.ActivityStateID == activityStarted) ||
                                                  (t.ActivityStateID == activityDone))
                                                  select t);
                List<int> allSeqNrs = trainings.Select(t => t.SeqNr).ToList<int>();
                if ((allSeqNrs != null) && (allSeqNrs.Count() > 0))
                    return allSeqNrs.Max();
                else
                    return 0;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }

        /// <summary>
        /// Finds the Initial-state training of the indication with the lowest SeqNr and returns its
        /// TrainingID. It returns 0 when none is Initial, when there are none, on a bad ID and on a
        /// failure. Example: Initial trainings at SeqNr 3 and 5 give the ID of the one at 3. The
        /// matching rows are loaded and then sorted in memory.
        /// </summary>
        public int GetNextInitialTrainingID(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetNextInitialTrainingID(): " +
                          "indicationID=" + indicationID);
                return 0;
            }
            try
            {
                int activityInitial = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Initial);
                List<Training> trainings = (from t in Context.Trainings
                                            where (t.IndicationID == indicationID) &&
                                            (t.ActivityStateID == activityInitial)
                                            select t).ToList();
                if (trainings != null)
                {
                    Training training = trainings.OrderBy(t => t.SeqNr).FirstOrDefault();
                    if (training != null)
                    {
                        return training.TrainingID;
                    }
                }
                return 0;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }
        /// <summary>
        /// Makes the same choice as GetNextInitialTrainingID but returns the tracked Training, so
        /// edits to it are saved with the context. null covers no match, bad input and failure
        /// alike.
        /// </summary>
        public Training GetNextInitialTraining(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetNextInitialTraining(): " +
                          "indicationID=" + indicationID);
                return null;
            }
            try
            {
                int activityInitial = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Initial);
                List<Training> trainings = (from t in Context.Trainings
                                            where (t.IndicationID == indicationID) &&
                                            (t.ActivityStateID == activityInitial)
                                            select t).ToList();
                if (trainings != null)
                {
                    return trainings.OrderBy(t => t.SeqNr).FirstOrDefault();
                }
                return null;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Makes room at position seqNr by moving every training of the indication at or after it
        /// up, then gives newTraining that SeqNr. It only sets the number: newTraining is not added
        /// to Context and its IndicationID is not set here. Example: 1, 2, 3 with seqNr 2 become 1,
        /// 3, 4, and the new training takes 2.
        /// </summary>
        public void InsertTrainingAtSeqNr(int indicationID, Training newTraining, int seqNr)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": InsertTrainingAtSeqNr(): " +
                          "indicationID=" + indicationID);
                return;
            }
            if (newTraining == null)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": InsertTrainingAtSeqNr(): " +
                          "newTraining == null");
                return;
            }
            if (seqNr <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": InsertTrainingAtSeqNr(): " +
                          "seqNr=" + seqNr);
                return;
            }
            try
            {
                List<Training> trainings = (from t in Context.Trainings
                                            where ((t.IndicationID == indicationID) &&
                                                   (t.SeqNr >= seqNr))
                                            orderby t.SeqNr
                                            select t).ToList<Training>();
                // Renumbering runs consecutively upward from seqNr, which also closes gaps above
                // it. Example: existing 2, 5, 6 with seqNr 2 become 3, 4, 5.
                int newSeqNr = seqNr;
                foreach (Training t in trainings)
                {
                    newSeqNr++;
                    t.SeqNr = newSeqNr;
                }
                newTraining.SeqNr = seqNr;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }
        }

        /// <summary>
        /// Renumbers the indication's trainings 1, 2, 3 and so on in their current SeqNr order,
        /// which removes gaps and duplicates. Example: 2, 2, 7 become 1, 2, 3, with the two former
        /// 2s in whatever order the database returns them.
        /// </summary>
        public void ResetSeqNrForIndication(int indicationID)
        {
            if (indicationID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": ResetSeqNrForIndication(): " +
                          "indicationID=" + indicationID);
                return;
            }
            // seqNr starts at 0 and is incremented before each assignment, so the first training
            // gets 1.
            int seqNr = 0;
            List<Training> trainings = (from t in Context.Trainings
                                        where (t.IndicationID == indicationID)
                                        orderby t.SeqNr
                                        select t).ToList<Training>();
            foreach (Training t in trainings)
            {
                seqNr++;
                t.SeqNr = seqNr;
            }
        }

        /// <summary>
        /// Builds a new Training, not attached to Context, holding the old one's header fields. It
        /// copies only the items whose exercise is in the gym, each with its series targets but
        /// none of the recorded results. A bad ID or a missing training gives null.
        /// </summary>
        public Training CopyTrainingTargetsInGym(int trainingID)
        {
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": CopyTrainingTargetsInGym(): " +
                          "trainingID=" + trainingID);
                return null;
            }
            Training oldTraining = Context.Trainings.Find(trainingID);
            if (oldTraining == null)
            {
                return null;
            }
            // SeqNr, CreationDate, ActivityStateID and TestDone are taken over unchanged, so the
            // copy keeps the original's position and state until they are changed.
            Training newTraining = new Training
            {
                IndicationID = oldTraining.IndicationID,
                SeqNr = oldTraining.SeqNr,
                CreationDate = oldTraining.CreationDate,
                FixedOrder = oldTraining.FixedOrder,
                ActivityStateID = oldTraining.ActivityStateID,
                Name = oldTraining.Name,
                Remarks = oldTraining.Remarks,
                TestDone = oldTraining.TestDone,
            };
            if (oldTraining.training_items != null)
            {
                foreach (TrainingItem titem in oldTraining.training_items)
                {
                    bool exerciseInGym = false;
                    // The gym check here creates a new UnitOfWork for each item and asks
                    // uow.Exercises.IsExerciseInGym, instead of using this class's private
                    // IsExerciseInGym on Context. The unit of work is disposed right after each
                    // check.
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        exerciseInGym = uow.Exercises.IsExerciseInGym(titem.ExerciseID);
                    }
                    if (exerciseInGym)
                    {
                        // No TrainingID is set on the copy. It is linked to the new training only
                        // through membership in newTraining.training_items.
                        TrainingItem newTitem = CopyOldTrainingItem(titem);
                        if (newTitem != null)
                        {
                            newTraining.training_items.Add(newTitem);
                        }
                    }
                }
            }
            if (oldTraining.motiontraining_items != null)
            {
                foreach (MotionTrainingItem titem in oldTraining.motiontraining_items)
                {
                    bool exerciseInGym = false;
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        exerciseInGym = uow.Exercises.IsExerciseInGym(titem.ExerciseID);
                    }
                    if (exerciseInGym)
                    {
                        MotionTrainingItem newTitem = CopyOldTrainingItem(titem);
                        if (newTitem != null)
                        {
                            newTraining.motiontraining_items.Add(newTitem);
                        }
                    }
                }
            }
            return newTraining;
        }

        /// <summary>
        /// Stores testResult on one item, with seriesType choosing the table: SERIES_STRENGTH, SERIES_MILL
        /// and SERIES_CARDIO use TrainingItems, and SERIES_MOTION uses MotionTrainingItems. A missing item or an
        /// unmatched type still returns OK with nothing changed. A non-positive ID returns
        /// DataError.
        /// </summary>
        public ErrorCodeApp SetTestResultForTrainingItem(int TrainingItemID, SeriesType seriesType, int testResult)
        {
            if (TrainingItemID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": SetTestResultForTrainingItem(): " +
                          "TrainingItemID=" + TrainingItemID);
                return ErrorCodeApp.DB_NO_DATA_FOUND;
            }
            try
            {
                switch (seriesType)
                {
                    case SeriesType.SERIES_STRENGTH:
                    case SeriesType.SERIES_MILL:
                    case SeriesType.SERIES_CARDIO:
                        TrainingItem titem = Context.TrainingItems.Find(TrainingItemID);
                        if (titem != null)
                        {
                            titem.TestResult = testResult;
                        }
                        break;
                    case SeriesType.SERIES_MOTION:
                        MotionTrainingItem mtitem = Context.MotionTrainingItems.Find(TrainingItemID);
                        if (mtitem != null)
                        {
                            mtitem.TestResult = testResult;
                        }
                        break;
                }
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Converts the enum to its stored ID and sets it on the tracked training. A missing row
        /// gives DataError, whereas several getters in this class answer OK for a missing row.
        /// </summary>
        public ErrorCodeApp SetActivityState(int trainingID, LorraZo.Model.Enums.ActivityState state)
        {
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": SetActivityState(): " +
                          "trainingID=" + trainingID);
                return ErrorCodeApp.DB_NO_DATA_FOUND;
            }
            try
            {
                Training training = Context.Trainings.Find(trainingID);
                if (training != null)
                {
                    training.ActivityStateID = LorraZo.Model.ActivityState.Convert(state);
                    return ErrorCodeApp.NONE;
                }
                else
                {
                    return ErrorCodeApp.DB_NO_DATA_FOUND;
                }
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Reads the training's ActivityStateID back as the enum, the reverse of the conversion in
        /// SetActivityState. Every non-OK path sets state to Initial, so only the return code
        /// separates a real Initial state from an error.
        /// </summary>
        public ErrorCodeApp GetActivityState(int trainingID, out LorraZo.Model.Enums.ActivityState state)
        {
            if (trainingID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": GetActivityState(): " +
                          "trainingID=" + trainingID);
                state = LorraZo.Model.Enums.ActivityState.Initial;
                return ErrorCodeApp.DB_NO_DATA_FOUND;
            }
            try
            {
                Training training = Context.Trainings.Find(trainingID);
                if (training != null)
                {
                    state = LorraZo.Model.ActivityState.Convert(training.ActivityStateID);
                    return ErrorCodeApp.NONE;
                }
                else
                {
                    state = LorraZo.Model.Enums.ActivityState.Initial;
                    return ErrorCodeApp.DB_NO_DATA_FOUND;
                }
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                state = LorraZo.Model.Enums.ActivityState.Initial;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                state = LorraZo.Model.Enums.ActivityState.Initial;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        #region PRIVATE METHODS

        /// <summary>
        /// Copies an item's settings, including UseTestResult and TestResult, and its strength,
        /// cardio and mill series through CopySerieTargets. Keys and the link to the old training
        /// are not copied, so the result is a new, unattached entity.
        /// </summary>
        TrainingItem CopyOldTrainingItem(TrainingItem oldItem)
        {
            if (oldItem == null)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": CopyOldTrainingItem(TrainingItem): " +
                          "(oldItem == null)");
                return null;
            }
            TrainingItem newItem = new TrainingItem
            {
                SeqNr = oldItem.SeqNr,
                ExerciseID = oldItem.ExerciseID,
                TrainingStageID = oldItem.TrainingStageID,
                Pause = oldItem.Pause,
                ClientCanAdjust = oldItem.ClientCanAdjust,
                ActivityStateID = oldItem.ActivityStateID,
                UseTestResult = oldItem.UseTestResult,
                TestResult = oldItem.TestResult,
            };
            // All three series collections are copied, whichever of them holds entries.
            if (oldItem.strength_serieses != null)
            {
                foreach (StrengthSerie sserie in oldItem.strength_serieses)
                {
                    StrengthSerie newSerie = CopySerieTargets(sserie);
                    if (newSerie != null)
                    {
                        newItem.strength_serieses.Add(newSerie);
                    }
                }
            }
            if (oldItem.cardio_serieses != null)
            {
                foreach (CardioSerie cserie in oldItem.cardio_serieses)
                {
                    CardioSerie newSerie = CopySerieTargets(cserie);
                    if (newSerie != null)
                    {
                        newItem.cardio_serieses.Add(newSerie);
                    }
                }
            }
            if (oldItem.mill_serieses != null)
            {
                foreach (MillSerie mserie in oldItem.mill_serieses)
                {
                    MillSerie newSerie = CopySerieTargets(mserie);
                    if (newSerie != null)
                    {
                        newItem.mill_serieses.Add(newSerie);
                    }
                }
            }
            return newItem;
        }

        /// <summary>
        /// Works like the TrainingItem overload and also copies the motion-only SpeedMax and
        /// Autospeed, along with the copied motion_serieses.
        /// </summary>
        MotionTrainingItem CopyOldTrainingItem(MotionTrainingItem oldItem)
        {
            if (oldItem == null)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": CopyOldTrainingItem(MotionTrainingItem): " +
                          "(oldItem == null)");
                return null;
            }
            MotionTrainingItem newItem = new MotionTrainingItem
            {
                SeqNr = oldItem.SeqNr,
                ExerciseID = oldItem.ExerciseID,
                TrainingStageID = oldItem.TrainingStageID,
                Pause = oldItem.Pause,
                ClientCanAdjust = oldItem.ClientCanAdjust,
                ActivityStateID = oldItem.ActivityStateID,
                SpeedMax = oldItem.SpeedMax,
                Autospeed = oldItem.Autospeed,
                UseTestResult = oldItem.UseTestResult,
                TestResult = oldItem.TestResult,
            };
            if (oldItem.motion_serieses != null)
            {
                foreach (MotionSerie iserie in oldItem.motion_serieses)
                {
                    MotionSerie newSerie = CopySerieTargets(iserie);
                    if (newSerie != null)
                    {
                        newItem.motion_serieses.Add(newSerie);
                    }
                }
            }
            return newItem;
        }

        /// <summary>
        /// Copies only SeqNr, Target1 and Target2. The new series carries the planned targets and
        /// none of the recorded values such as Resistance, Duration or Reps.
        /// </summary>
        StrengthSerie CopySerieTargets(StrengthSerie oldSerie)
        {
            if (oldSerie == null)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": CopySerieTargets(StrengthSerie): " +
                          "(oldSerie == null)");
                return null;
            }
            StrengthSerie newSerie = new StrengthSerie
            {
                SeqNr = oldSerie.SeqNr,
                Target1 = oldSerie.Target1,
                Target2 = oldSerie.Target2,
            };
            return newSerie;
        }

        /// <summary>
        /// Copies targets only; the recorded Distance, Duration and Work stay unset in the copy.
        /// </summary>
        CardioSerie CopySerieTargets(CardioSerie oldSerie)
        {
            if (oldSerie == null)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": CopySerieTargets(CardioSerie): " +
                          "(oldSerie == null)");
                return null;
            }
            CardioSerie newSerie = new CardioSerie
            {
                SeqNr = oldSerie.SeqNr,
                Target1 = oldSerie.Target1,
                Target2 = oldSerie.Target2,
            };
            return newSerie;
        }

        /// <summary>
        /// Mill series also keep TargetAngle along with the two targets.
        /// </summary>
        MillSerie CopySerieTargets(MillSerie oldSerie)
        {
            if (oldSerie == null)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": CopySerieTargets(MillSerie): " +
                          "(oldSerie == null)");
                return null;
            }
            MillSerie newSerie = new MillSerie
            {
                SeqNr = oldSerie.SeqNr,
                Target1 = oldSerie.Target1,
                Target2 = oldSerie.Target2,
                TargetAngle = oldSerie.TargetAngle,
            };
            return newSerie;
        }

        /// <summary>
        /// Motion series copy the same four target fields as mill series.
        /// </summary>
        MotionSerie CopySerieTargets(MotionSerie oldSerie)
        {
            if (oldSerie == null)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " +
                    this + ": CopySerieTargets(MotionSerie): " +
                          "(oldSerie == null)");
                return null;
            }
            MotionSerie newSerie = new MotionSerie
            {
                SeqNr = oldSerie.SeqNr,
                Target1 = oldSerie.Target1,
                Target2 = oldSerie.Target2,
                TargetAngle = oldSerie.TargetAngle,
            };
            return newSerie;
        }

        /// <summary>
        /// An exercise counts as in the gym only when its own InGym flag and its machine's InGym
        /// flag are both 1. Any other value, a missing exercise or a failure gives false. Example:
        /// exercise InGym 1 on a machine with InGym 0 gives false.
        /// </summary>
        bool IsExerciseInGym(int exerciseID)
        {
            try
            {
                Exercise exercise = Context.exercises.Find(exerciseID);
                return ((exercise != null) ? ((exercise.InGym == 1) && (exercise.machine.InGym == 1)) : false);
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }

        #endregion // PRIVATE METHODS

    }

}
