/*
 * Links a patient to an exercise chosen for a conceptual test. PatientID and ExerciseID together
 * form the key, so each exercise appears at most once per patient.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines an exercise that client can select to do for a conceptual
  /// test.
  /// </summary>
  public class ConceptTestExercise
  {
    #region Properties................................................
    public int PatientID { get; set; }    // PK
    public int ExerciseID { get; set; }   // PK

    public virtual Patient patient { get; set; }
    #endregion ........................................... Properties
  }
}
