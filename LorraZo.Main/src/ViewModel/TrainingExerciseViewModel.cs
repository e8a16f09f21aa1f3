/*
 * Holds a read-only snapshot of one exercise for the training list: its ID, display name, and
 * primary and secondary quantity kinds. The values are copied in at construction, either from an
 * Exercise or from another instance, and never change afterwards, so no change notifications are
 * raised.
 */
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Used in the Training List view to display the exercises in each training.
    /// </summary>
    public class TrainingExerciseViewModel : ViewModelBase
    {
        #region FIELDS

        // ExerciseInfo
        private int _exerciseID;
        private string _name;
        private Enums.QuantityID _quantity1ID;
        private Enums.QuantityID _quantity2ID;

        #endregion // FIELDS

        #region CONSTRUCTOR

        public TrainingExerciseViewModel(Exercise exercise)
        {
            _exerciseID = exercise.ExerciseID;
            // A null or empty name falls back to the general label, so the list never shows a
            // blank name.
            _name = (exercise.Name == null || exercise.Name == string.Empty) ? Strings.Label_General : exercise.Name;
            _quantity1ID = exercise.QuantityPrimaryEnum;
            _quantity2ID = exercise.QuantitySecondaryEnum;
        }

        public TrainingExerciseViewModel(TrainingExerciseViewModel exercise)
        {
            // Copies the private fields of another instance, so a name that was already replaced
            // by the general label stays replaced.
            _exerciseID = exercise._exerciseID;
            _name = exercise._name;
            _quantity1ID = exercise._quantity1ID;
            _quantity2ID = exercise._quantity2ID;
        }
        #endregion // CONSTRUCTOR

        #region PROPERTIES

        public int ExerciseID
        {
            get { return _exerciseID; }
        }

        public string Name
        {
            get { return _name; }
        }

        public Enums.QuantityID Quantity1ID
        {
            get { return _quantity1ID; }
        }

        public Enums.QuantityID Quantity2ID
        {
            get { return _quantity2ID; }
        }

        #endregion // PROPERTIES

    }
}
