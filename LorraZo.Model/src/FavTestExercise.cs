/*
 * Links a saved favourite test, by FavTestID, to one exercise it contains.
 */
namespace LorraZo.Model
{
    public class FavTestExercise
    {
        #region Basic Attributes
        public int FavTestID { get; set; }
        public int ExerciseID { get; set; }
        #endregion

        #region Navigation Properties
        public virtual FavTest favtest { get; set; }
        #endregion
    }
}
