/*
 * Holds an extra test result as text, converted from the given result when created, with a status
 * that is set separately.
 */
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    public class String_ExtratestResult
    {
        public String_ExtratestResult(ExtratestResult manual)
        {
            Result = manual.Result.ToString();
        }

        public string Result { get; set; }

        public TestCompleteStatus TestStatus { get; set; }

    }
}
