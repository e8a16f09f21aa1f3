/*
 * Extension methods that walk up the WPF logical tree from an element to find its nearest ancestor
 * of a given type. GetParentObject returns one step up, and TryFindParent repeats that step until
 * the type matches or no parent is left.
 */
using System.Windows;

namespace LorraZo.Main.HelperFunctions
{
    public static class ParentFinder
    {
        /// <summary>
        /// The starting element itself is never tested, only its ancestors; the result is null when
        /// the walk ends before a match.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                return TryFindParent<T>(parentObject);
        }

        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null) return null;
            ContentElement contentElement = child as ContentElement;

            // Content elements ask ContentOperations first and fall back to the
            // FrameworkContentElement's logical Parent.
            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            // Other objects, and framework elements whose logical Parent is null, end the walk
            // here even when they have a visual parent.
            return null;
        }
    }
}
