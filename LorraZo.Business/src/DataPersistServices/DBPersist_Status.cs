/*
 * Persistence outcomes, with ERROR set apart at 100 from the two non-error codes.
 */

namespace LorraZo.Business.DataPersistServices
{
    public enum DBPersist_Status
    {
        SUCCESS = 0,
        DATA_NOT_FOUND = 1,
        ERROR = 100
    }
}
