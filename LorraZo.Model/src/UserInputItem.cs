/*
 * Holds one typed user input value tagged with its item name.
 */
namespace LorraZo.Model
{
    public class UserInputItem<T> : IUserInputItem 
    {
        public UserInputItemName ItemType { get; set; }
        public T Value { get; set; }
    }
}
