/*
 * Anything the user fills in, tagged with its UserInputItemName kind.
 */
namespace LorraZo.Model
{
  public interface IUserInputItem
  {
    UserInputItemName ItemType { get; set; }
  }
}
