/*
 * Three-way answer; YES is 0, so it is the enum's default value.
 */
namespace LorraZo.Model
{
  public enum YesNoMaybe
  {
    YES = 0,
    NO,
    MAYBE,
  }
}
