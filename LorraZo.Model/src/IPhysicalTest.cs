/*
 * A dated physical test whose exercise IDs and extra test IDs are added one at a time and cleared
 * separately for each kind.
 */
using System;
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// A single physical test.
  /// This is mainly used to get/set exercises done in a 'chipcard' session.
  /// </summary>
  public interface IPhysicalTest
  {
    int TestID { get; set; }
    string Name { get; set; }
    DateTime TestDate { get; set; }

    void AddExerciseID(int exerID);
    void AddExtraTestID(int extraID);
    void ClearAllExercises();
    void ClearAllExtraTests();
  }
}
