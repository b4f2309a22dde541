// Stand-in for DevExpress WPF core (DevExpress.Xpf.Core.Native.LayoutHelper): visual tree look-ups, written from
// the callers in this repository.
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        /// <summary>The element itself or the first element below it in the visual tree with the given name; null if none.</summary>
        public static FrameworkElement FindElementByName(DependencyObject root, string name)
        {
            if (root == null) return null;
            if (root is FrameworkElement element && element.Name == name) return element;
            if (root is not Visual && root is not System.Windows.Media.Media3D.Visual3D) return null;
            var count = VisualTreeHelper.GetChildrenCount(root);
            for (var i = 0; i < count; i++)
            {
                var found = FindElementByName(VisualTreeHelper.GetChild(root, i), name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
