/*
 * Reads stored file locations from the shared context, filtered by their integer DirType. Results
 * come either as whole FileLocation entities or as just their Name strings. Both methods log any
 * exception and return null, so null means failure while an empty list means no location of that
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Model;
using LorraZo.DataAccess.Model;
using static LorraZo.Controller.Logger;
using System;
using Strings = LorraZo.StringResource.Strings;

namespace LorraZo.DataAccess.Repositories
{
    public class FileLocationRepository : GenericRepository<FileLocation>, IFileLocationRepository
    {
        public FileLocationRepository(BelroNorEntities context) : base(context)
        {
        }

        public List<FileLocation> GetFileLocationsOfType(int dirType)
        {
            try
            {
                return Context.FileLocations.Where(f => f.DirType == dirType).ToList();
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public List<string> GetFileLocationStringsOfType(int dirType)
        {
            try
            {
                // Selecting Name inside the query means only that column is fetched rather than
                // whole entities.
                return Context.FileLocations.Where(f => f.DirType == dirType).Select(f => f.Name).ToList();
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }
    }
}
