/*
 * Walks up the WPF visual tree and returns the nearest ancestor of the requested type, or null
 * once the root is passed.
 */
using System.Windows;
using System.Windows.Media;

namespace LorraZo.Main.Extensions
{
    public static class VisualTreeHelperExtensions
    {
        public static T FindAncestor<T>(DependencyObject dependencyObject)
            where T : class
        {
            // The search starts at the parent, so the starting element itself is never returned.
            DependencyObject target = dependencyObject;
            do
            {
                target = VisualTreeHelper.GetParent(target);
            }
            while (target != null && !(target is T));
            return target as T;
        }
    }
}
