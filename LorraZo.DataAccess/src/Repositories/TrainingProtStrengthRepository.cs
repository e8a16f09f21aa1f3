/*
 * Loads strength protocols from the shared context, and by protocol ID their default values and
 * their limits. Each method returns its result through an out parameter with Success, or logs the
 * exception and returns DBAccessError with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

using LorraZo.DataAccess.Model;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Model;
using System.Data.Entity.Core;
using static LorraZo.Model.Enums;
using static LorraZo.Controller.Logger;

namespace LorraZo.DataAccess.Repositories
{
	public class TrainingProtStrengthRepository : GenericRepository<ProtStrength>, ITrainingProtStrengthRepository
	{
		#region Constructors

		public TrainingProtStrengthRepository(BelroNorEntities context) : base(context)
		{
		}

		#endregion

		#region ITrainingProtStrengthRepository Members

		public ErrorCodeApp GetProtStrengths(out List<ProtStrength> protStrengths)
		{
			try
			{
				// Loads every protocol as a tracked entity; an empty table gives an empty list.
				protStrengths = this.Context.ProtStrengths.ToList();
				return ErrorCodeApp.NONE;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				protStrengths = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				protStrengths = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
		}

		public ErrorCodeApp GetProtStrengthDefaults(string protID, out ProtStrengthDef protDefault)
		{
			try
			{
				// Find gives null for an ID that has no defaults row, and that still counts as
				// Success, so callers must check the value.
				protDefault = this.Context.ProtStrengthDefs.Find(protID);
				return ErrorCodeApp.NONE;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				protDefault = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				protDefault = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
		}

		public ErrorCodeApp GetProtStrengthLimits(string protID, out ProtStrengthLimit protLimit)
		{
			try
			{
				// Limits are kept in their own table under the same protocol ID; a missing row
				// again gives Success with null.
				protLimit = this.Context.ProtStrengthLimits.Find(protID);
				return ErrorCodeApp.NONE;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				protLimit = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				protLimit = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
		}

		#endregion
	}
}
