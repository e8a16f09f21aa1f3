/*
 * Contract for the injury repository: an existence check by name plus full-list and ID-to-name
 * reads, on top of the generic entity operations.
 */
using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the injuries table of the DB.
    /// </summary>
    public interface IInjuryRepository : IGenericRepository<Injury>
    {
        bool InjuryExistsInDB(string name);
        ErrorCodeApp GetInjuries(out List<Injury> injuries);
        ErrorCodeApp GetInjury_ID_Name(out Dictionary<int, string> injuries);
    }
}
