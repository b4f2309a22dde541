/*
 * Computes how deeply a TreeViewItem is nested by walking up the visual tree from one enclosing
 * TreeViewItem to the next.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OMS.View.Core.Extensions
{
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            // The body returns on its first pass, so this acts as an if. An item whose nearest
            // tree ancestor is the TreeView has depth 0, and each enclosing item adds one.
            while ((parent = GetParent(item)) != null)
            {
                return GetDepth(parent) + 1;
            }
            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            var parent = item != null ? VisualTreeHelper.GetParent(item) : null;
            // Stops at either a TreeViewItem or the TreeView itself; reaching the TreeView makes
            // the cast below return null.
            while (parent != null && !(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }
}
