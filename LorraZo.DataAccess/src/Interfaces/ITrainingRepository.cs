/*
 * Contract for a patient's trainings, each tied to an indication and ordered within it by a
 * sequence number. The members read, insert at a position, count and reset those numbers, and walk
 * from a training down to its items, their series and the recorded results. Errors are reported in
 * three styles: ErrorCodeApp with out arguments, a bool for success, or a plain returned value.
 * Callers must check whichever one the member uses. Gym-filtered variants exist for train items
 * and copied targets, so an exercise whose machine is not in the gym can drop out of those
 * results.
 */
using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;


namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the Training table of the DB.
    /// </summary>
    public interface ITrainingRepository : IGenericRepository<Training>
    {
        /// <summary>
        /// Checks if the given training ID exists.
        /// </summary>
        /// <param name="trainingID">The ID of the training to be tested if it exists.</param>
        /// <param name="exists">OUTPUT True, if the training ID exists, otherwise false.</param>
        ErrorCodeApp TrainingExists(int trainingID, out bool exists);

        /// <summary>
        /// Deletes a training with all training items from the database.
        /// </summary>
        /// <param name="trainingID">The ID of the training.</param>
        /// <returns>True, if successful, else false.</returns>
        bool DeleteTrainingItems(int trainingID);

        /// <summary>
        /// Deletes a training and all connected items from the database.
        /// </summary>
        /// <param name="trainingID">The ID of the training to delete.</param>
        /// <returns>True, if successful, else false.</returns>
        bool DeleteTraining(int trainingID);

        /// <summary>
        /// Gets the list of all trainings for an indication of a patient ordered by the sequence number
        /// of the trainings.
        /// </summary>
        /// <param name="indicationID">The indication of the patient.</param>
        List<Training> GetOrderedTrainingsByIndicationID(int indicationID);

        /// <summary>
        /// Gets the list of all session for an indication of a patient ordered by 
        /// their  sessionID (e.g. 1,2,3 ...)
        /// </summary>
        /// <param name="indicationID">The indication of the patient.</param>
        List<Session> GetOrderedSessionsByIndicationID(int indicationID);

        /// <summary>
        /// Get the session defined by the ID in the method's parameter list.
        /// </summary>
        /// <param name="sessionID">The ID of the session.</param>
        Session GetSessionByID(int sessionID);

        /// <summary>
        /// Gets the indication ID that belongs to a training.
        /// </summary>
        /// <param name="trainingID">specify the indication for this training.</param>
        /// <param name="indID">return the indication ID</param>
        ErrorCodeApp GetIndicationIDByTrainingID(int trainingID, out int indID);

        /// <summary>
        /// Gets the list of train items (exercises) of a specific training 
        /// in the order specified by the sequence number.
        /// </summary>
        /// <param name="trainingID">The training the training items belong to.</param>
        List<ITrainingItem> GetOrderedTrainItems(int trainingID);

        /// <summary>
        /// Gets the list of train items (exercises) of a specific training in the gym
        /// in the order specified by the sequence number.
        /// </summary>
        /// <param name="trainingID">The training the training items belong to.</param>
        List<ITrainingItem> GetOrderedTrainItemsInGym(int trainingID);

        /// <summary>
        /// Gets the list of series for a given training item.
        /// The series are returned in the order given by the sequence number.
        /// </summary>
        /// <param name="TrainingItemID">Specifies the training whose series are to be read.</param>
        /// <param name="orderedItems">When the method returns, contains the list of series.</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetOrderedSeriesList(int TrainingItemID, SeriesType seriesType, out List<IFavSerie> orderedItems);

        /// <summary>
        /// Gets the total number of series for a given training item.
        /// </summary>
        /// <param name="TrainingItemID">Specifies the training whose series are to be counted.</param>
        int SeriesCount(int TrainingItemID, SeriesType seriesType);

        /// <summary>
        /// Gets the last sequence number of all trainings (per indication) saved in the DB.
        /// </summary>
        /// <param name="indicationID">The indication for which the sequence number should be read.</param>
        int GetLastTrainingSeqNr(int indicationID);

        /// <summary>
        /// Gets the the last performed (sequence number) of a training have been done (per indication).
        /// </summary>
        /// <param name="indicationID">The indication for which the sequence number should be read.</param>
        int GetLastDoneSeqNr(int indicationID);

        /// <summary>
        /// Gets the trainings ID of the first training which is not done and has a sequence number which is not specified.
        /// </summary>
        /// <param name="indicationID">The ID of the indication for which the next training should be retrieved.</param>
        int GetNextInitialTrainingID(int indicationID);

        /// <summary>
        /// Takes the same indication argument as GetNextInitialTrainingID above, but returns the
        /// Training entity itself instead of its ID.
        /// </summary>
        Training GetNextInitialTraining(int indicationID);

        /// <summary>
        /// Inserts a training for an indication at the requested position.
        /// Pushes all others down.
        /// </summary>
        /// <param name="indicationID">The ID of the indication into which the training should be inserted.</param>
        /// <param name="training">The training to insert.</param>
        /// <param name="seqNr">The sequence number of the training to insert.</param>
        void InsertTrainingAtSeqNr(int indicationID, Training training, int seqNr);

        /// <summary>
        /// Checks if a training exists for an indication.
        /// </summary>
        /// <param name="indicationID">The ID of the indication to check.</param>
        bool DoesTrainingExistForIndication(int indicationID);

        /// <summary>
        /// Gets if results exist for an indication with the specified ID
        /// </summary>
        /// <param name="indicationID">The ID of the indication</param>
        bool DoResultsExistForIndication(int indicationID);

        /// <summary>
        /// Retrieves all model trainings that have a positive sequence number, i.e. they have been done.
        /// The returned trainings are ordered from the newest to the oldest.
        /// </summary>
        /// <param name="indicationID">The ID of the indication</param>
        /// <param name="orderedTrainings">When the method returns, contains the trainings done.</param>
        ErrorCodeApp GetDateOrderedTrainingsDoneForInd(int indicationID, out List<Training> orderedTrainings);

        /// <summary>
        /// Gets the exericse IDs for warmup, training, and cooldown phase of trainings.
        /// </summary>
        /// <param name="trainingIDs">The trainings to analyse.</param>
        List<int> GetTrainStageExerIDsForTrainings(List<int> trainingIDs);

        /// <summary>
        /// Gets the training result of an exercise and training ID for all series.
        /// Note: The series are no longer ordered just as they appear in the training, but ordered by seqence numbers.
        /// </summary>
        /// <param name="exerID">Which exercise?</param>
        /// <param name="trainingID">Which training?</param>
        List<IResultSerie> GetTrainStageResultSeries(int exerID, int trainingID);

        /// <summary>
        /// Gets the distinct count of exercises in absolute numbers for warmup, training, and cooldown phase of a training.
        /// </summary>
        /// <param name="trainingID">The training to analyse.</param>
        /// <param name="warmupCount">When the method returns, contains the absolute count of different exercises for warmup.</param>
        /// <param name="trainCount">When the method returns, contains the absolute count of different exercises for training.</param>
        /// <param name="cooldownCount">When the method returns, contains the absolute count of different exercises for the cooldown.</param>
        bool GetExerciseCountPerStage(int trainingID, out int warmupCount, out int trainCount, out int cooldownCount);

        /// <summary>
        /// Gets if at least 1 training item of a training is fixed and therefore must
        /// be done in the order specified.
        /// </summary>
        /// <param name="trainingID">ID of the training</param>
        bool IsFixedOrder(int trainingID);

        /// <summary>
        /// Resets the sequence number for all trainings of an indication to zero.
        /// </summary>
        /// <param name="indicationID">The ID of the indication to reset the sequence numbers.</param>
        void ResetSeqNrForIndication(int indicationID);

        /// <summary>
        /// Resets the complete training to how it was calculated,
        /// i.e. no manual changes (weight/time/etc.) are included in the return.
        /// Furthermore, only exercises which are avalailable in the gym are considered.
        /// </summary>
        /// <param name="trainingID">ID of the training to copy.</param>
        Training CopyTrainingTargetsInGym(int trainingID);

        /// <summary>
        /// Sets the result for a train item(exercise) and measured value.
        /// </summary>
        /// <param name="TrainingItemID">Specifies the training item whose result is to be set.</param>
        /// <param name="seriesType">Specifies the type of the measured value (repetition/time).</param>
        /// <param name="testResult">Specifies the result of the training.</param>
        ErrorCodeApp SetTestResultForTrainingItem(int TrainingItemID, SeriesType seriesType, int testResult);

        /// <summary>
        /// Sets the state of a training.
        /// </summary>
        /// <param name="trainingID">The ID of the training which is to be set.</param>
        /// <param name="state">The state of the training to be set.</param>
        ErrorCodeApp SetActivityState(int trainingID, Enums.ActivityState state);

        /// <summary>
        /// Gets the state of a training.
        /// </summary>
        /// <param name="trainingID">The ID of the training whose state is wanted.</param>
        /// <param name="state">The state of the training.</param>
        ErrorCodeApp GetActivityState(int trainingID, out Enums.ActivityState state);
    }
}
