/*
 * Reads quick-start training templates from the context held by the generic base repository and
 * returns them through out parameters, with an ErrorCodeApp as the result. Any exception is logged
 * and gives DBAccessError with a null result. A missing or non-positive ID still reports Success
 * with a null result, so callers must check both the code and the value. GetOrderedSeriesList is
 * the quick-start path that DataAccessHelper calls to fetch a template's series sorted by sequence
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

using LorraZo.Common;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using System.Data.Entity.Core;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Repositories
{
	public class QuickstartTrainingRepository : GenericRepository<QuickstartTrainItem>, IQuickstartTrainingRepository
	{
		#region Constructors

		public QuickstartTrainingRepository(BelroNorEntities context) : base(context)
		{
		}

		#endregion

		#region IQuickstartTrainingRepository Members

        public ErrorCodeApp GetQuickstartNames(out List<QuickstartName> quickstartNames)
        {
            try
            {
                DbSet<QuickstartTrainItem> dbSet = this.Context.QuickstartTrainItems;
                // The projection runs in the database, so only the ID, name and exercise ID are
                // fetched. ToList runs the query inside the try, so a connection failure is caught
                // here.
                quickstartNames = dbSet.Select(q => new QuickstartName
                {
                    QuickstartID = q.QuickstartID,
                    Name = q.Name,
                    ExerciseID = q.ExerciseID,
                }).ToList<QuickstartName>();

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                quickstartNames = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                quickstartNames = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

		public ErrorCodeApp GetQuickstarts(out List<QuickstartTrainItem> quickstarts)
		{
			try
			{
				// Loads every template as a full entity tracked by the context; an empty table
				// gives an empty list, not null.
				quickstarts = this.Context.QuickstartTrainItems.ToList();
				return ErrorCodeApp.NONE;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				quickstarts = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				quickstarts = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
		}

		public ErrorCodeApp GetQuickstart(int quickstartID, out QuickstartTrainItem quickstart)
		{
			// An ID of zero or below means "no template", not an error, so no query is made.
			if (quickstartID <= 0)
			{
				quickstart = null;
				return ErrorCodeApp.NONE;
			}

			try
			{
				// Find looks in the context's already loaded entities before querying, and gives
				// null when no row has that key.
				quickstart = this.Context.QuickstartTrainItems.Find(quickstartID);
				return ErrorCodeApp.NONE;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				quickstart = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				quickstart = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
		}
        

		/// <summary>
		/// Returns one type of the template's series sorted by SeqNr ascending, so SeqNr 3, 1, 2
		/// come back as 1, 2, 3. Each result is a new list, so the caller can add or remove items
		/// without changing the template's collection.
		/// </summary>
		public ErrorCodeApp GetOrderedSeriesList(int quickstartID, SeriesType seriesType, out List<IFavSerie> orderedItems)
		{
			if (quickstartID <= 0)
			{
				ErrorLogFile.LogRaw("Precondition FAILED: " + this + ": GetOrderedSeriesList(): quickstartID=" + quickstartID);
				orderedItems = null;
				return ErrorCodeApp.NONE;
			}

			try
			{
				QuickstartTrainItem item = this.Context.QuickstartTrainItems.Find(quickstartID);
				// An unknown ID is reported as Success with a null list, the same as a non-positive
				// one.
				if (item == null)
				{
					orderedItems = null;
					return ErrorCodeApp.NONE;
				}

				switch (seriesType)
				{
					case SeriesType.SERIES_STRENGTH:
                        orderedItems = new List<IFavSerie>(item.quickstart_strengthserieses.OrderBy(s => s.SeqNr));
						break;
					case SeriesType.SERIES_CARDIO:
						orderedItems = new List<IFavSerie>(item.quickstart_cardioserieses.OrderBy(s => s.SeqNr));
						break;
					case SeriesType.SERIES_MILL:
						orderedItems = new List<IFavSerie>(item.quickstart_millserieses.OrderBy(s => s.SeqNr));
						break;
                    case SeriesType.SERIES_MOTION:
                        orderedItems = new List<IFavSerie>(item.quickstart_motionserieses.OrderBy(s => s.SeqNr));
                        break;
					// A series type not handled above also gives Success with a null list.
					default:
						orderedItems = null;
						break;
				}

				return ErrorCodeApp.NONE;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				orderedItems = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				orderedItems = null;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
		}

		#endregion
	}
}
