/*
 * Collects integer quantity values in a list that is created on the first Add.
 */
using System.Collections.Generic;
using LorraZo.Common;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines the list of values of a quantity that client is able to train/test.
  /// </summary>
  public class TValues
  {
    /// <summary>
    /// The values list.
    /// </summary>
    private List<int> values;
    /// <summary>
    /// Returns null before the first Add; after that it hands out the live list itself.
    /// </summary>
    public List<int> Values { get { return values; } }

    public void Add(int val)
    {
      if (values == null)
      {
        values = new List<int>();
      }

      values.Add(val);
    }
  }
}
