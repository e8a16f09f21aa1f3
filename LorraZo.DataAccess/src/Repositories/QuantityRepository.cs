/*
 * Turns rows of the Quantity table into display text: a name, a unit, or both. Each lookup
 * converts the QuantityID enum with QuantityIDConversion.Convert to the table key and calls Find.
 * Any exception is logged and gives an empty string, or null for the whole mapping. A unit stored
 * as empty or "-" counts as no unit. TIME_S shows the localized minute string in place
 * of its stored unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Data;

using LorraZo.DataAccess.Model;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
	public class QuantityRepository : GenericRepository<Quantity>, IQuantityRepository
	{
		#region Constructors

		public QuantityRepository(BelroNorEntities context) : base(context)
		{
		}

		#endregion

		#region IQuantityRepository Members

		/// <summary>
		/// Builds every display name from one query. Name "Weight" with unit "kg" gives "Weight
		/// (kg)", and with unit "-" gives just "Weight". If two rows share a QuantityIDEnum, the
		/// later row overwrites the earlier one.
		/// </summary>
		public Dictionary<QuantityID, string> GetMapping_QuantityID_DisplayName()
		{
			try
			{
				Dictionary<QuantityID, string> dictionary = new Dictionary<QuantityID, string>();

				List<Quantity> list = this.Context.Quantities.ToList();
				foreach (var item in list)
				{
					string name = item.Name;
					if (item.QuantityIDEnum == QuantityID.TIME_S)
					{
						name = name + " (" + Strings.Unit_Minute + ")";
					}
					else if (item.Unit != "" && item.Unit != "-")
					{
						name = name + " (" + item.Unit + ")";
					}

					dictionary[item.QuantityIDEnum] = name;
				}

				return dictionary;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				return null;
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				return null;
			}
		}

		public string GetName(QuantityID quantityID)
		{
			try
			{
				// With no matching row Find gives null, so reading Name throws and the general
				// catch logs it and returns an empty string. GetUnit below behaves the same way.
				return this.Context.Quantities.Find(QuantityIDConversion.Convert(quantityID)).Name;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				return "";
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				return "";
			}
		}

		public string GetUnit(QuantityID quantityID)
		{
			try
			{
				return this.Context.Quantities.Find(QuantityIDConversion.Convert(quantityID)).Unit;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				return "";
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				return "";
			}
		}

		/// <summary>
		/// Builds the same text as GetNameAndUnit, but Environment.NewLine puts the parenthesised
		/// unit on a second line under the name.
		/// </summary>
		public string GetNameAndUnit_2lines(QuantityID quantityID)
		{
			try
			{
				Quantity quantity = this.Context.Quantities.Find(QuantityIDConversion.Convert(quantityID));
				// A missing row is checked here, unlike in GetName and GetUnit, and gives an empty
				// string without a log entry.
				if (quantity == null)
				{
					return "";
				}

				string result = quantity.Name;

				if (quantityID == QuantityID.TIME_S)
				{
					result = result + Environment.NewLine + "(" + Strings.Unit_Minute + ")";
				}
				else if (quantity.Unit != "" && quantity.Unit != "-")
				{
					result = result + Environment.NewLine + "(" + quantity.Unit + ")";
				}

				return result;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				return "";
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				return "";
			}
		}

		public string GetNameAndUnit(QuantityID quantityID)
		{
			try
			{
                Quantity quantity = this.Context.Quantities.Find(QuantityIDConversion.Convert(quantityID));
                if (quantity == null)
                {
                    return "";
                }

				string result = quantity.Name;

				if (quantityID == QuantityID.TIME_S)
				{
					result = result + " (" + Strings.Unit_Minute + ")";
				}
				else if (quantity.Unit != "" && quantity.Unit != "-")
				{
					result = result + " (" + quantity.Unit + ")";
				}

				return result;
			}
			catch (EntityException ex)
			{
				ErrorLogFile.LogException(ex);
				return "";
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
				return "";
			}
		}

		public string GetUnitFriendly(QuantityID quantityID)
		{
            try
            {
                Quantity quantity = this.Context.Quantities.Find(QuantityIDConversion.Convert(quantityID));
                if (quantity == null)
                {
                    return "";
                }

                // The checks run in order. TIME_S gives the minute string, and REPS
                // gives the localized Quantity_Reps string whatever its stored unit. Other
                // quantities give their stored unit, and an empty string when they have none.
                if (quantityID == QuantityID.TIME_S)
                {
                    return Strings.Unit_Minute;
                }
                else if (quantityID == QuantityID.REPS)
                {
                    return Strings.Quantity_Reps;
                }
                else if (quantity.Unit != "" && quantity.Unit != "-")
                {
                    return quantity.Unit;
                }

                return "";
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
		}

		#endregion
	}
}
