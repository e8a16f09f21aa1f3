/*
 * Links a favourite test to one extra test by their IDs.
 */
namespace LorraZo.Model
{
    public class FavTestExtraTest
    {
        public int FavTestID { get; set; }
        public int ExtraTestID { get; set; }
        public virtual FavTest favtest { get; set; }
    }
}
