/*
 * Extension helpers that treat a ReadOnlyCollection of OptionViewModel items as a single-choice
 * list: they read the selected option, count the selected options, or select exactly one. A null
 * collection yields null, zero or no action respectively.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using LorraZo.Main.ViewModel;

namespace LorraZo.Main.Extensions
{
    public static class ReadOnlyCollectionExtensions
    {
        /// <summary>
        /// Retrieves the item that the user selected in the collection of options.
        /// </summary>
        public static OptionViewModel<T> GetSelectedOption<T>(this ReadOnlyCollection<OptionViewModel<T>> availableOptions)
        {
            if (availableOptions == null)
                return null;

            // Returns the first selected option in collection order, or null when none is
            // selected.
            return availableOptions.Where<OptionViewModel<T>>(option => option.IsSelected).FirstOrDefault();
        }

        /// <summary>
        /// Retrieves the number of options selected in the ReadOnlyCollection
        /// </summary>
        public static int GetNumberOfSelectedOptions<T>(this ReadOnlyCollection<OptionViewModel<T>> availableOptions)
        {
            if (availableOptions == null)
                return 0;

            int numSelectedOptions = availableOptions.Where<OptionViewModel<T>>(option => option.IsSelected).Count();
            return numSelectedOptions;
        }

        /// <summary>
        /// Ensures that the specified Option is selected, and all other options are deselected.
        /// </summary>
        public static void SetSelectedOption<T>(this ReadOnlyCollection<OptionViewModel<T>> availableOptions, OptionViewModel<T> newOption)
        {
            if (availableOptions == null)
                return;

            // Every option, newOption included, is cleared through InitSelected first. Only the
            // final selection of newOption goes through its IsSelected setter.
            foreach (OptionViewModel<T> option in availableOptions)
                option.InitSelected(false);

            newOption.IsSelected = true;
        }
    }
}
