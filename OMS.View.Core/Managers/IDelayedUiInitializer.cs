/*
 * Declares asynchronous ways to put a control into a content control, grid, tab item or border.
 * Each takes a delay that defaults to 200. The grid overloads also take x and y, both defaulting
 * to 0.
 */
using System.Threading.Tasks;
using System.Windows.Controls;

namespace OMS.View.Core.Managers
{
    public interface IDelayedUiInitializer
    {
        /// <summary>
        /// Generic overloads take a Control type with a parameterless constructor instead of an
        /// instance.
        /// </summary>
        Task AddContent<T>(ContentControl parent, int delay = 200) where T : Control, new();
        Task AddContent(Control child, ContentControl parent, int delay = 200);

        Task AddToGrid<T>(Grid parent, int x = 0, int y = 0, int delay = 200) where T : Control, new();
        Task AddToGrid(Control child, Grid parent, int x = 0, int y = 0, int delay = 200);
        Task AddToTab<T>(TabItem parent, int delay = 200) where T : Control, new();
        Task AddToTab(Control child, TabItem parent, int delay = 200);
        Task AddToBorder<T>(Border parent, int delay = 200) where T : Control, new();
        Task AddToBorder(Control child, Border parent, int delay = 200);
    }
}
