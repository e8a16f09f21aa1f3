/*
 * Reads two fixed rows of the version table by their keys, "VERSION" and "INSTALL_DATE", and
 * returns the text stored in each without changing it. Both methods log any failure and return an
 * empty string instead of throwing. A missing row and a failed query therefore look the same to
 * the caller.
 */
using System;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Repositories
{
    public class VersionDataRepository : GenericRepository<VersionData>, IVersionDataRepository
    {
        public VersionDataRepository(BelroNorEntities context)
          : base(context)
          {
          }

          public string GetDBVersion()
          {
              try
              {
                 // Find looks up by primary key. It checks entities the context already tracks
                 // before it queries, and it gives null when no row has this key.
                 VersionData dbVersion = Context.VersionDatas.Find("VERSION");
                 if (dbVersion != null)
                 {
                     return dbVersion.Value;
                 }

              }
              catch (System.Data.Entity.Core.EntityException entityEx)
              {
                ErrorLogFile.LogException(entityEx);
              }
              catch (Exception ex)
              {
                ErrorLogFile.LogException(ex);
              }

              return "";
          }

          public string GetDBInstallDate()
          {
              try
              {
                 // The install date comes back as the stored text without being parsed, so its
                 // format is whatever the row holds.
                 VersionData dbInstallDate = Context.VersionDatas.Find("INSTALL_DATE");
                 if (dbInstallDate != null)
                 {
                     return dbInstallDate.Value;
                 }

              }
              catch (System.Data.Entity.Core.EntityException entityEx)
              {
                ErrorLogFile.LogException(entityEx);
              }
              catch (Exception ex)
              {
                ErrorLogFile.LogException(ex);
              }

              return "";
          }
    }
}
