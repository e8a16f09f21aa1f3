/*
 * Wraps a quantity record and exposes its name, unit and identifier. The record is either loaded
 * from the database by identifier or taken from an existing record or view model.
 */
namespace LorraZo.Main.ViewModel
{
    using System;
    using System.Windows;
    using static LorraZo.Controller.Logger;
    using LorraZo.DataAccess.Repositories;
    using LorraZo.Model;
    using static LorraZo.Model.Enums;
    using LorraZo.StringResource;

    public class QuantityViewModel
    {
        Quantity _quantity;
        public QuantityViewModel(QuantityID quantityID)
        {
            using (UnitOfWork unit = new UnitOfWork())
            {
                // The enum identifier is converted to the database key, and the record is loaded
                // inside a unit of work that is disposed afterwards.
                _quantity = unit.Quantities.GetByPrimaryKey(QuantityIDConversion.Convert(quantityID));
            }
            if (quantityID == QuantityID.TIME_S)
            {
                // For Duration the stored unit is replaced with the localized minute text on the
                // loaded record itself.
                _quantity.Unit = Strings.Unit_Minute;
            }
        }

        public QuantityViewModel(QuantityViewModel quantity)
        {
            if (quantity == null) { return; }
            // The new view model shares the same Quantity instance as the source, so a change to
            // one shows in both.
            this._quantity = quantity._quantity;
        }

        public QuantityViewModel(Quantity dbQuantity)
        {
            _quantity = dbQuantity;
        }

        public string Name
        {
            get
            {
                return _quantity.Name;
            }
        }
        public string Unit
        {
            get
            {
                return _quantity.Unit;
            }
        }
        public QuantityID QuantityID
        {
            get
            {
                return _quantity.QuantityIDEnum;
            }
        }
    }
}
