/*
 * Fixed default values for patient data and interface behaviour.
 */
namespace LorraZo.Model
{
    public class Constants
    {
        public const int DEFAULT_AGE = 50;
        /// <summary>
        /// A const of enum type, so it can be used in attributes and as a default parameter value.
        /// </summary>
        public const Enums.Gender DEFAULT_SEX = Enums.Gender.MALE;
        public const int OLD_BELRONOR_PATIENT_FIELDS_PER_RECORD = 16;

        // decide whether to show searchbox or not
        public const int MAX_NUM_ITEMS_WITHOUT_SEARCHBOX = 4;
    }
}
