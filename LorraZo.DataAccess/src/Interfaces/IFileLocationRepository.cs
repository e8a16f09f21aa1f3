using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the FileLocation table of the DB.
    /// </summary>
    public interface IFileLocationRepository : IGenericRepository<FileLocation>
    {
        /// <summary>
        /// Gets all active file locations of a certain type.
        /// </summary>
        /// <param name="dirType">The type of the file directories to retrieve.</param>
        /// <returns>A list of the file locations.</returns>
        List<FileLocation> GetFileLocationsOfType(int dirType);

        /// <summary>
        /// Gets all active file locations of a certain type (string only).
        /// </summary>
        /// <param name="dirType">The type of the file directories to retrieve.</param>
        /// <returns>A list of the file locations.</returns>
        List<string> GetFileLocationStringsOfType(int dirType);
    }
}
