/*
 * Identifies one graph by GraphID and records its series type, the quantity it shows, its number
 * of series and the test it belongs to.
 */
namespace LorraZo.Model
{
    public class GraphInfo
    {
        public int GraphID { get; set; }

        //das 'de mogelijke en bekende assen titels' + 'series', dus de lengte van deze lijsten moet bekend zijn bij interpretatie van de data
        //dit betekend wel dat elke nieuwe grafiek moet worden vastgelegd.

        public Enums.SeriesType TypeSeries { get; set; }
        public Enums.QuantityID QuantityID { get; set; }
        public GraphNumSeries NumSeries { get; set; }

        /// <summary>
        /// Code reading this must allow for a negative TestID rather than assume a real test key.
        /// </summary>
        public int TestID { get; set; }      // TestID -1 wordt gebruikt (of andere negatieve waarde)
    }
}
