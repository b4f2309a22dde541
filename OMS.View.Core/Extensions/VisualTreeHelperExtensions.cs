/*
 * Walks the WPF visual tree to find the nearest ancestor of a given type, to collect
 * source-updating binding expressions from an element and its descendants, and to list every node
 * of a subtree in post-order. That list is then used to clear all bindings on each node. Each walk
 * is recursive, so the depth of the call stack follows the depth of the visual tree.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace OMS.View.Core.Extensions
{
    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// Starts from the child's parent, so the child itself is never returned even if it is a T;
        /// returns null when no ancestor matches.
        /// </summary>
        public static T GetParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(child);

            if (parent == null)
                return null;

            if (parent is T result)
                return result;

            return GetParent<T>(parent);
        }

        public static void GetBindingsRecursive(
                DependencyObject dObj,
                List<BindingExpressionBase> bindingList)
        {
            // Each element's own bindings are added before its children's, depth-first, into the
            // caller's list, which must not be null.
            bindingList.AddRange(BindingOperations.GetSourceUpdatingBindings(dObj));
            var childrenCount = VisualTreeHelper.GetChildrenCount(dObj);

            if (childrenCount <= 0) return;
            for (var i = 0; i < childrenCount; i++)
            {
                GetBindingsRecursive(VisualTreeHelper.GetChild(dObj, i), bindingList);
            }
        }

        public static List<BindingExpressionBase> GetBindingsRecursive(this DependencyObject dObj)
        {
            var bindingList = new List<BindingExpressionBase>();
            GetBindingsRecursive(dObj, bindingList);
            return bindingList;
        }

        /// <summary>
        /// Clears bindings on every element returned by GetTree, childless elements included.
        /// </summary>
        public static void ClearBindingsRecursive(this DependencyObject dObj)
        {
            // GetTree builds the complete list before any binding is cleared, so clearing cannot
            // change which nodes are visited.
            foreach (var itemChild in dObj.GetTree())
            {
                BindingOperations.ClearAllBindings(itemChild);
            }
        }

        /// <summary>
        /// Children are added before their parent (post-order). A node with no visual children is
        /// added as a leaf, so every node of the tree appears in the list.
        /// </summary>
        public static IList<DependencyObject> GetTree(
            this DependencyObject dObj,
            IList<DependencyObject> list = null)
        {
            // Passing in an existing list appends to it. Example: a panel with two childless
            // children yields child0, child1, panel.
            list = list ?? new List<DependencyObject>();
            var childrenCount = VisualTreeHelper.GetChildrenCount(dObj);

            if (childrenCount <= 0)
            {
                list.Add(dObj);
                return list;
            }

            for (var i = 0; i < childrenCount; i++)
            {
                GetTree(VisualTreeHelper.GetChild(dObj, i), list);
            }

            list.Add(dObj);
            return list;
        }
    }
}
