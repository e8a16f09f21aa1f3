/*
 * Creates a ChipcardModule when constructed; TestChipcardBase calls GetAttribCard, which returns
 * true in every case.
 */
using LorraZo.ChipCard.Business;


namespace LorraZo.ChipCard.TEST
{
    public class ChipcardBaseTest
    {
        ChipcardModule manager;

        public ChipcardBaseTest()
        {
            manager = new ChipcardModule();
        }

        public void TestChipcardBase()
        {
            GetAttribCard();
        }

        public bool GetAttribCard()
        {
           return true;
        }

    }
}
