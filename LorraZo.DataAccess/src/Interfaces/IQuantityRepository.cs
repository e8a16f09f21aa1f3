using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the Quantity table of the DB.
    /// </summary>
    public interface IQuantityRepository : IGenericRepository<Quantity>
    {
        /// <summary>
        /// Creates a dictionary with all quantities with currently defined abbreviations.
        /// </summary>
        /// <returns>A dictionary where the key is the QuantityID and the value ist the string reprsentation used for the LaTeX reports.</returns>
        Dictionary<QuantityID, string> GetMapping_QuantityID_DisplayName();
     
        /// <summary>
        /// Gets the name of a quantity.
        /// </summary>
        /// <param name="quantityID">The ID of the quantity.</param>
        string GetName(QuantityID quantityID);

        /// <summary>
        /// Gets the unit of a quantity.
        /// </summary>
        /// <param name="quantityID">The ID of the quantity.</param>
        string GetUnit(QuantityID quantityID);

        /// <summary>
        /// Gets the whole name and unit of a quantity as one string of quantity name and quantity unit separated by a new line.
        /// </summary>
        /// <param name="quantityID">The ID of the quantity.</param>
        string GetNameAndUnit_2lines(QuantityID quantityID);

        /// <summary>
        /// Gets the whole name and unit of a quantity as one string of quantity name and quantity unit framed by [ ].
        /// </summary>
        /// <param name="quantityID">The ID of the quantity.</param>
        string GetNameAndUnit(QuantityID quantityID);

        /// <summary>
        /// Gets the unit of a quantity for user display.
        /// </summary>
        /// <param name="quantityID">The ID of the quantity.</param>
        string GetUnitFriendly(QuantityID quantityID);
    }
}
