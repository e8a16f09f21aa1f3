/*
 * Links a patient to an extra test chosen for a conceptual test. PatientID and ExtraTestID
 * together form the key, with navigation back to the patient.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines an extra test that client can select to do for a conceptual
  /// test.
  /// </summary>
  public class ConceptTestExtra
  {
    #region Properties................................................
    public int PatientID { get; set; }    // PK
    public int ExtraTestID { get; set; } // PK
    #endregion ........................................... Properties

    public virtual Patient patient { get; set; }
  }
}
