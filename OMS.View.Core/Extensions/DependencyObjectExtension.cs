/*
 * Extension methods that search WPF element trees. The downward searches walk the visual or
 * logical tree depth-first and lazily, yielding each match before looking inside it. The upward
 * searches climb visual parents one level per recursive call until an ancestor matches a type, a
 * name or an interface. IsDisabledOrHidden follows logical parents instead, checking whether an
 * element or its ancestors are disabled or not visible.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace OMS.View.Core.Extensions
{
    public static class DependencyObjectExtension
    {
        /// <summary>
        /// Analyze the visual tree
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(
            this DependencyObject depObj,
            bool skipChildOfChild = false) where T : DependencyObject
        {
            // A null source yields nothing instead of throwing.
            if (depObj == null)
                yield break;
            int childCount = VisualTreeHelper.GetChildrenCount(depObj);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                // The child is yielded before its descendants, so results come in depth-first
                // pre-order.
                if (child is T result)
                    yield return result;

                // When skipChildOfChild is true, only direct children are examined. Otherwise the
                // recursive call uses the default false, so the whole subtree is searched.
                if (!skipChildOfChild)
                {
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }
        public static IEnumerable<T> FindLogicalChildren<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
                yield break;

            foreach (var child in LogicalTreeHelper.GetChildren(depObj))
            {
                if (child is T)
                    yield return (T)child;
                // GetChildren can return objects that are not DependencyObjects, such as text
                // content. The as cast turns those into null, and the null check at the top ends
                // that branch.
                foreach (T childOfChild in FindLogicalChildren<T>(child as DependencyObject))
                    yield return childOfChild;
            }
        }

        public static IEnumerable<DependencyObject> FindVisualChildren(
            this DependencyObject depObj,
            System.Type type)
        {
            if (depObj is null)
                yield break;

            int childCount = VisualTreeHelper.GetChildrenCount(depObj);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                // This is an exact type comparison, so subclasses of type are not yielded, unlike
                // the generic overload's is check.
                if (child.GetType() == type)
                    yield return child;

                foreach (DependencyObject childOfChild in FindVisualChildren(child, type))
                    yield return childOfChild;
            }
        }

        /// <summary>
        /// Find the parent based on the name
        /// </summary>
        public static T? FindParent<T>(
            this DependencyObject element,
            string? name = null) where T : DependencyObject
        {
            // A Run is not a Visual, so it is answered with null rather than passed to
            // VisualTreeHelper.GetParent.
            if (element is Run)
                return null;

            // The climb ends at the first parent that is missing or is not a FrameworkElement,
            // even if ancestors above it would match.
            if (VisualTreeHelper.GetParent(element) is not FrameworkElement parentElement)
                return null;

            if (parentElement is T t)
            {
                if(string.IsNullOrEmpty(name))
                    return t;

                // The name comparison is case-sensitive. An ancestor of type T with a different
                // name does not stop the climb.
                if (parentElement.Name.Equals(name))
                    return t;
            }

            return parentElement.FindParent<T>(name);
        }

        /// <summary>
        /// Find the parent that implements the given type
        /// </summary>
        public static T? FindParentByInterface<T>(this DependencyObject element) where T : class
        {
            if (element is Run)
                return null;

            if (VisualTreeHelper.GetParent(element) is not FrameworkElement parentElement)
                return null;

            if (parentElement is T t)
                return t;

            return parentElement.FindParentByInterface<T>();
        }

        /// <summary>
        /// Returns true if the element or it's tree is disabled
        /// </summary>
        public static bool IsDisabledOrHidden(this FrameworkElement element)
        {
            return ((DependencyObject)element).IsDisabledOrHidden();
        }

        public static bool IsDisabledOrHidden(this DependencyObject depObj)
        {
            // A Run is reported as enabled and shown without any check.
            if (depObj is Run)
                return false;
            FrameworkElement? element = depObj as FrameworkElement;

            if (element != null)
            {
                // Climbs logical parents while each element is enabled and visible. The first Grid
                // reached ends the climb with false, without its own state being checked.
                while (element != null && element.IsEnabled && element.Visibility == Visibility.Visible && element is not Window)
                {
                    element = element.Parent as FrameworkElement;
                    if (element is Grid)
                    {
                        return false;
                    }
                }

                // Reaching a Window through enabled, visible elements counts as shown.
                if (element is Window)
                {
                    return false;
                }

                if (element != null && element.IsEnabled && element.Visibility == Visibility.Visible)
                {
                    return false;
                }
            }
            // Reached when an element on the chain is disabled or not visible, when the chain ends
            // before a Window or Grid, or when depObj is not a FrameworkElement.
            return true;
        }


        /// <summary>
        /// Finds the child based on name and returns it as FrameworkElement.
        /// </summary>
        public static FrameworkElement FindChild(this FrameworkElement parent, string childName)
        {
            FrameworkElement result = null;
            if (parent != null)
            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < childrenCount; i++)
                {
                    FrameworkElement child = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
                    // A child that is not a FrameworkElement stops the scan of its remaining
                    // siblings, and that level returns null.
                    if (child == null)
                    {
                        break;
                    }
                    else if (child.Name.Equals(childName, System.StringComparison.OrdinalIgnoreCase) || child.Uid.Equals(childName))
                    {
                        result = child;
                        break;
                    }

                    // Each child's subtree is searched before its next sibling, so the first match
                    // in depth-first order wins.
                    result = child.FindChild(childName);
                    if (result != null)
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Find the parent based on the logical parent of the visual ancestors
        /// </summary>
        public static T? FindParentEx<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element is Run)
                return null;

            var parentElement = VisualTreeHelper.GetParent(element);

            if (parentElement is null)
                return null;

            // Tests the logical parent of each visual ancestor, not the ancestor itself. The climb
            // continues until VisualTreeHelper.GetParent returns null.
            if(LogicalTreeHelper.GetParent(parentElement) is T result) return result;

            return parentElement.FindParentEx<T>();
        }
    }
}
