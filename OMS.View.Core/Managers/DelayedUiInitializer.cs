/*
 * Places controls into WPF containers after an awaited pause of 200 ms by default. Each generic
 * overload builds a T with its parameterless constructor and passes it to the instance overload.
 * That overload awaits Task.Delay and then sets Content or Child, or adds the control to a grid.
 * The awaits keep the caller's synchronization context, so a call made on the UI thread resumes
 * there before it touches the container.
 */
#region Using Directives

using OMS.View.Core.Controls;
using System.Threading.Tasks;
using System.Windows.Controls;

#endregion

namespace OMS.View.Core.Managers
{
    public class DelayedUiInitializer : IDelayedUiInitializer
    {
        public DelayedUiInitializer()
        {
            
        }

        public async Task AddContent<T>(ContentControl parent, int delay = 200) where T : Control, new()
        {
            // A parent that implements this interface gets only the type through
            // InitContentTypeOnFirstShow. No instance is created, delay is ignored, and the task
            // completes without waiting.
            if (parent is ITemplateDetailedPanelControl implementer)
            {
                implementer.InitContentTypeOnFirstShow = typeof(T);
            }
            else
            {
                await AddContent(new T(), parent, delay);
            }
        }

        public async Task AddContent(Control child, ContentControl parent, int delay = 200)
        {
            await Task.Delay(delay);
            parent.Content = child;
        }

        public async Task AddToGrid<T>(Grid parent, int x = 0, int y = 0, int delay = 200) where T : Control, new()
        {
            await AddToGrid(new T(), parent, x, y, delay);
        }

        public async Task AddToGrid(Control child, Grid parent, int x = 0, int y = 0, int delay = 200)
        {
            await Task.Delay(delay);
            // x sets the row and y sets the column. For example, x = 1 and y = 2 put the child in
            // row 1, column 2.
            Grid.SetRow(child, x);
            Grid.SetColumn(child, y);
            parent.Children.Add(child);
        }

        public async Task AddToTab<T>(TabItem parent, int delay = 200) where T : Control, new()
        {
            await AddToTab(new T(), parent, delay);
        }

        public async Task AddToTab(Control child, TabItem parent, int delay = 200)
        {
            await Task.Delay(delay);
            parent.Content = child;
        }

        public async Task AddToBorder<T>(Border parent, int delay = 200) where T : Control, new()
        {
            await AddToBorder(new T(), parent, delay);
        }

        public async Task AddToBorder(Control child, Border parent, int delay = 200)
        {
            await Task.Delay(delay);
            parent.Child = child;
        }
    }
}
