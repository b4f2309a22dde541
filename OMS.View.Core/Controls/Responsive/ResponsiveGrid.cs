using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Controls.Responsive;

/// <summary>
/// The breakpoint is registered as attached. Its double.MaxValue default means no width reaches it
/// until it is set.
/// </summary>
public class ResponsiveGrid : Grid
{
    #region Dependency properties...
    /// <summary>
    /// <see cref="DependencyProperty"/> used for the horizontal breakpoint.
    /// </summary>
    public static readonly DependencyProperty HorizontalBreakpointProperty =
        DependencyProperty.RegisterAttached("HorizontalBreakpoint", typeof(double), typeof(ResponsiveGrid), new PropertyMetadata(double.MaxValue));
    #endregion
    #region Properties...
    /// <summary>
    /// Gets or sets the width of the control at which the grid is split in two alternative configurations.
    /// </summary>
    public double HorizontalBreakpoint
    {
        get => (double)GetValue(HorizontalBreakpointProperty);
        set => SetValue(HorizontalBreakpointProperty, value);
    }
    #endregion
}
