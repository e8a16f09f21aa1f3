/*
 * Pairs two quantity view models and exposes their names, units and IDs as flat properties, with a
 * localized connector word for the text between them.
 */
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    public class QuantityCombinedViewModel
    {
        private QuantityViewModel _q1;
        private QuantityViewModel _q2;

        public QuantityCombinedViewModel(QuantityViewModel q1, QuantityViewModel q2)
        {
            // Stores the given objects themselves, so changes to them show here; a null quantity
            // makes its properties throw when read.
            this._q1 = q1;
            this._q2 = q2;
        }

        public QuantityCombinedViewModel(QuantityCombinedViewModel oldVM)
        {
            // Builds a new QuantityViewModel from each of the old pair, so the copy holds its own
            // objects rather than the originals.
            this._q1 = new QuantityViewModel(oldVM._q1);
            this._q2 = new QuantityViewModel(oldVM._q2);
        }

        public string Name1
        { 
            get { return this._q1.Name; }
        }

        public string Unit1
        {
            get { return this._q1.Unit;  }
        }

        public QuantityID QuantityID1
        {
            get { return this._q1.QuantityID;  }
        }

        public string Name2
        {
            get { return this._q2.Name; }
        }

        public string Unit2
        {
            get { return this._q2.Unit; }
        }

        public QuantityID QuantityID2
        {
            get { return this._q2.QuantityID; }
        }

        public string AndString
        {
            get { return LorraZo.StringResource.Strings.Misc_and; }
        }

        public QuantityViewModel GetQuantity1()
        {
            return this._q1;
        }

        public QuantityViewModel GetQuantity2()
        {
            return this._q2;
        }
    }
}
