/*
 * Saves a new Training through a fresh UnitOfWork and returns its database ID. It returns 0 with
 * errorCode set when the input is null, when SaveUow reports an error, or when an exception is
 * thrown; every path assigns errorCode as the out parameter requires.
 */
using LorraZo.StringResource;
using System;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Controller.Logger;

namespace LorraZo.Business.DataPersistServices
{
    public class DB_Training
    {
        public static int DB_SaveNewTraining(Training newTraining, out ErrorCodeApp errorCode)
        {
            if (newTraining == null)
            {
                ErrorLogFile.LogDate("DB_SaveNewTraining parameter Training is null.");
                errorCode = ErrorCodeApp.DB_SAVE_ENTITY_INVALID;
                return 0;
            }

            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                try
                {
                    unitOfWork.Trainings.Insert(newTraining);
                    int rowCount;
                    errorCode = unitOfWork.SaveUow(out rowCount);
                    if (errorCode != ErrorCodeApp.NONE)
                        return 0;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                    errorCode = ErrorCodeApp.DB_SAVE_ENTITY_INVALID;
                    return 0;
                }
            }

            // The ID is read from the entity only after SaveUow returned NoError.
            return newTraining.TrainingID;
        }
    }
}
