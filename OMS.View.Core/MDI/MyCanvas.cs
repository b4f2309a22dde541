/*
 * Canvas with two helper methods that add or remove an MdiChild from its Children collection.
 */
using System.Windows.Controls;

namespace OMS.View.Core.MDI
{
    public class MyCanvas : Canvas
    {
        public MyCanvas()
        {
        }

        public void RemoveChildren(MdiChild child)
        {
            Children.Remove(child);
        }

        public void AddChildren(MdiChild child)
        {
            Children.Add(child);
        }
    }
}
