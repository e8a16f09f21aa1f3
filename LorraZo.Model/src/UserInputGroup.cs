/*
 * Named list of user input items tagged by UserInputItemName, read back by tag through
 * GetUserInput.
 */
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class UserInputGroup
    {
        public UserInputGroup()
        {
            this.Items = new List<IUserInputItem>();
        }

        public string GroupName { get; set; }
        public List<IUserInputItem> Items { get; set; }

        /// <summary>
        /// Returns the first match's value, or default(T) when the group, list or match is missing,
        /// for example 0 for int. A match holding another value type throws NullReferenceException.
        /// </summary>
        public static T GetUserInput<T>(UserInputGroup inputGroup, UserInputItemName name)
        {
            if (inputGroup != null && inputGroup.Items != null)
            {
                foreach (var input in inputGroup.Items)
                {
                    if (input.ItemType == name)
                    {
                        return (input as UserInputItem<T>).Value;
                    }
                }
            }

            return default(T);
        }

    }
}
