/*
 * Plain data holder with no logic, pairing a test group and a test item ID with the series type
 * used for a graph.
 */
using static LorraZo.Model.Enums;


namespace LorraZo.Main.ViewModel
{
    public class GraphTestItem
    {
        public GraphTestItem()
        {
        }


        // PROPERTIES

        public TestGroup TestGroup
        {
            get;
            set;
        }

        public int TestItemID
        {
            get;
            set;
        }

        public SeriesType SeriesType
        {
            get;
            set;
        }
    }

}
