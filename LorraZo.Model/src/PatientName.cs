/*
 * Carries only the ID, first name and surname of a patient; PatientID is what ties a selection
 * back to the full Patient record.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Defines a small set of patient data, to be used in 
  /// training/test/report selection by physio.
  /// A comprehensive set <see cref="Patient"/> isn't required 
  /// at this stage.
  /// </summary>
  public class PatientName
  {
    #region Properties................................................
    public int PatientID { get; set; }
    public string FirstName { get; set; }
    public string Surname { get; set; }
    #endregion ....................................... Properties
  }
}
