using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access versioning information of the DB.
    /// </summary>
    public interface IVersionDataRepository : IGenericRepository<VersionData>
    {
        /// <summary>
        /// Gets the database version.
        /// </summary>
        string GetDBVersion();

        /// <summary>
        /// Gets the Date the DB was installed.
        /// </summary>
        string GetDBInstallDate();
    }
}
