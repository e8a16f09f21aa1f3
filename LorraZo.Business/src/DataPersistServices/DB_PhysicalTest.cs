/*
 * Inserts one ongoing test through a unit of work that is disposed when the call ends, and returns
 * the new ID. When the save reports an error or throws, it returns 0 with an error code, and an
 * exception is logged, not rethrown.
 */
using System;

namespace LorraZo.Business.DataPersistServices
{
    public class DB_PhysicalTest
    {
        public static int SaveOngoingTest(Model.OngoingTest newTest, out Model.ErrorCodeApp errorCode)
        {
            using (var uow = new DataAccess.Repositories.UnitOfWork())
            {
                try
                {
                    uow.OngoingTests.Insert(newTest);
                    int saveChangeCount;
                    errorCode = uow.SaveUow(out saveChangeCount);
                    if (errorCode != Model.ErrorCodeApp.NONE)
                    {
                        return 0;
                    }
                }
                catch (Exception ex)
                {
                    // write to log-file
                    Controller.Logger.ErrorLogFile.LogException(ex);
                    errorCode = Model.ErrorCodeApp.DB_SAVE_ENTITY_INVALID;
                    return 0;
                }
            }
            // The ID is read only after a successful save. Callers such as the card creation treat
            // 0 as failure.
            return newTest.OngoingTestID;
        }

    }
}
