/*
 * Kinds of user input, from body measures to speeds, age and patient ID.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Types of user inputs.
  /// </summary>
  public enum UserInputItemName
  {
    Height,
    Weight,
    Gender,
    DateOfBirth,
    Autospeed,
    MotionSpeed,
    MillSpeed,
    Age,
    PatientID,
  }
}
