/*
 * Stores a test result and removes the matching ongoing test in one unit of work. It returns the
 * new result ID, or 0 with errorCode set on failure.
 */
using LorraZo.StringResource;
using System;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Controller.Logger;

namespace LorraZo.Business.DataPersistServices
{
    public class DB_TestResult
    {
        public static int SaveTestResults(TestResult testResults, int matchingOngoingTestID, out ErrorCodeApp errorCode)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                try
                {
                    unitOfWork.TestResults.Insert(testResults);
                    unitOfWork.OngoingTests.Delete(matchingOngoingTestID);

                    int rowCount;
                    // The insert and the delete are committed by this single SaveUow call, so if
                    // it reports an error or throws, the caller gets 0 instead of the result ID.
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

            return testResults.TestResultID;
        }
    }
}
