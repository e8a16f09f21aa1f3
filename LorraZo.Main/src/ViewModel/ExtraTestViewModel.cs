/*
 * Wraps one extra test as display data: its ID, its name shown as Quantity, its unit, and whether
 * it is done in the gym. It can be loaded by ID through a short-lived UnitOfWork, copied from
 * another view model, or built directly from an ExtraTest model. All three paths fill the same
 * fields.
 */
using System.Linq;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public class ExtraTestViewModel : ViewModelBase
    {
        private int _extraTestId;
        private string _quantity;
        private string _unit;
        private bool _inGym;

        public ExtraTestViewModel(int extraID)
        {
            // If no test has the ID, the fields keep their defaults: ID 0, a null name and unit,
            // and InGym false.
            ExtraTest extra = null;
            // Get from Datacontext
            using (LorraZo.DataAccess.Repositories.UnitOfWork uow = new LorraZo.DataAccess.Repositories.UnitOfWork())
            {
                // The UnitOfWork is disposed as soon as the test is read, so only the copied
                // values are kept.
                extra = uow.ExtraTests.GetExtraTestByID(extraID);
            }

            if (extra != null)
            {
                _extraTestId = extra.ExtraTestID;
                _quantity = extra.Name;
                _unit = extra.Unit;
                // The stored InGym number maps to true for any non-zero value, for example 1 or 2.
                _inGym = extra.InGym != 0;
            }
        }

        public ExtraTestViewModel(ExtraTestViewModel extra)
        {
            _extraTestId = extra.ExtraTestId;
            _quantity = extra.Quantity;
            _unit = extra.Unit;
            _inGym = extra.InGym;
        }

        public ExtraTestViewModel(ExtraTest extra)
        {
            _extraTestId = extra.ExtraTestID;
            _quantity = extra.Name;
            _unit = extra.Unit;
            _inGym = extra.InGym != 0;
        }

        public int ExtraTestId
        {
            get { return _extraTestId; }
            set
            {
                if (value == _extraTestId)
                    return;
                _extraTestId = value;
                OnPropertyChanged("ExtraTestId");
            }
        }

        public string Quantity
        {
            get { return _quantity; }
            set
            {
                if (value == _quantity)
                    return;
                _quantity = value;
                OnPropertyChanged("Quantity");
            }
        }

        public string Unit
        {
            get { return _unit; }
            set
            {
                if (value == _unit)
                    return;
                _unit = value;
                OnPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Read-only after construction, unlike the other properties.
        /// </summary>
        public bool InGym
        {
            get { return _inGym; }
        }

    }
}
