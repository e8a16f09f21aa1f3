/*
 * Lists the questions a confirmation dialog can ask. The values count from zero in the order they
 * are declared, so inserting a member shifts every value after it.
 */
namespace LorraZo.Model
{
    public class DialogEnums
    {

        public enum DialogQuestionType : int
        {
            OVERWRITE_FAV,
            DELETE_FAV,
            CC_OVERWRITE,
            SAVE_EDITS,
            DELETE_PERMANENTLY,
            DELETE_PATIENT_DATA,
            DELETE_PHYSIO,
            DELETE_CLINIC
        }
    }

}
