/*
 * Finds the BaseWindow that hosts an element, by its visual parents or by its templated parent,
 * and reads a window's native handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using OMS.View.Core.Windows.Base;

namespace OMS.Extensions
{
    internal static class LocalExtensions
    {
        /// <summary>
        /// The walk starts at the parent, so the object itself is never tested. The action runs
        /// only for the first BaseWindow found; a non-DependencyObject, or a tree with no
        /// BaseWindow above it, runs nothing.
        /// </summary>
        public static void ForWindowFromChild(this object childDependencyObject, Action<BaseWindow> action)
        {
            var parent = childDependencyObject as DependencyObject;
            while (parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
                if (parent is BaseWindow window)
                {
                    action(parent as BaseWindow);
                    break;
                }
            }
        }

        /// <summary>
        /// Only the direct TemplatedParent is checked; the hard cast throws for an object that
        /// isn't a FrameworkElement.
        /// </summary>
        public static void ForWindowFromTemplate(this object templateFrameworkElement, Action<BaseWindow> action)
        {
            if (((FrameworkElement)templateFrameworkElement).TemplatedParent is BaseWindow window)
            {
                action(window);
            }
        }

        /// <summary>
        /// WindowInteropHelper gives IntPtr.Zero until the window's native window has been created.
        /// </summary>
        public static IntPtr GetWindowHandle(this Window window)
        {
            var wih = new WindowInteropHelper(window);
            return wih.Handle;
        }
    }
}
