using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.Controls.Responsive;

namespace OMS.Behaviors;

/// <summary>
/// Class that can be used to change the grid row, column, row span, column span
/// in dialog and fullscreen mode of a <see cref="FrameworkElement"/>
/// </summary>
public class GridDefinitionsBehavior : Behavior<ResponsiveGrid>
{
    /// <summary>
    /// Property that denotes whether this control should switch to
    /// row, column, row span, column span depending of the grid size
    /// </summary>
    public static readonly DependencyProperty IsDialogModeProperty =
        DependencyProperty.RegisterAttached("IsDialogMode", typeof(bool), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(false, OnIsResponsiveChanged));

    /// <summary>
    /// Property that denotes whether this control should switch to horizontal
    /// responsive mode or not
    /// </summary>
    public static readonly DependencyProperty IsResponsiveProperty =
        DependencyProperty.RegisterAttached("IsResponsive", typeof(bool), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(false, OnIsResponsiveChanged));

    /// <summary>
    /// Optional per-element breakpoint. When null, UpdateElement uses the parent ResponsiveGrid's
    /// HorizontalBreakpoint instead.
    /// </summary>
    public static readonly DependencyProperty HorizontalBreakpointProperty =
        DependencyProperty.RegisterAttached("HorizontalBreakpoint", typeof(double?), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(null));

    /// <summary>
    /// Property that denotes the row of the element when width of the parent <see cref="ResponsiveGrid"/> is 
    /// smaller than <see cref="ResponsiveGrid.HorizontalBreakpoint"/>
    /// </summary>
    public static readonly DependencyProperty SmGridRowProperty =
        DependencyProperty.RegisterAttached("SmGridRow", typeof(int), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(0));
    /// <summary>
    /// Property that denotes the row of the element when width of the parent <see cref="ResponsiveGrid"/> is 
    /// greater than <see cref="ResponsiveGrid.HorizontalBreakpoint"/>
    /// </summary>
    public static readonly DependencyProperty LgGridRowProperty =
        DependencyProperty.RegisterAttached("LgGridRow", typeof(int), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(0));
    /// <summary>
    /// Property that denotes the column of the element when width of the parent <see cref="ResponsiveGrid"/> is 
    /// smaller than <see cref="ResponsiveGrid.HorizontalBreakpoint"/>
    /// </summary>
    public static readonly DependencyProperty SmGridColumnProperty =
        DependencyProperty.RegisterAttached("SmGridColumn", typeof(int), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(0));
    /// <summary>
    /// Property that denotes the column of the element when width of the parent <see cref="ResponsiveGrid"/> is 
    /// greater than <see cref="ResponsiveGrid.HorizontalBreakpoint"/>
    /// </summary>
    public static readonly DependencyProperty LgGridColumnProperty =
        DependencyProperty.RegisterAttached("LgGridColumn", typeof(int), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(0));

    /// <summary>
    /// Property that denotes the row span of the element when width of the parent <see cref="ResponsiveGrid"/> is 
    /// smaller than <see cref="ResponsiveGrid.HorizontalBreakpoint"/>
    /// </summary>
    public static readonly DependencyProperty SmGridRowSpanProperty =
        DependencyProperty.RegisterAttached("SmGridRowSpan", typeof(int), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(1));
    /// <summary>
    /// Property that denotes the row span of the element when width of the parent <see cref="ResponsiveGrid"/> is 
    /// greater than <see cref="ResponsiveGrid.HorizontalBreakpoint"/>
    /// </summary>
    public static readonly DependencyProperty LgGridRowSpanProperty =
        DependencyProperty.RegisterAttached("LgGridRowSpan", typeof(int), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(1));
    /// <summary>
    /// Property that denotes the column span of the element when width of the parent <see cref="ResponsiveGrid"/> is 
    /// smaller than <see cref="ResponsiveGrid.HorizontalBreakpoint"/>
    /// </summary>
    public static readonly DependencyProperty SmGridColumnSpanProperty =
        DependencyProperty.RegisterAttached("SmGridColumnSpan", typeof(int), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(1));
    /// <summary>
    /// Property that denotes the column span of the element when width of the parent <see cref="ResponsiveGrid"/> is 
    /// greater than <see cref="ResponsiveGrid.HorizontalBreakpoint"/>
    /// </summary>
    public static readonly DependencyProperty LgGridColumnSpanProperty =
        DependencyProperty.RegisterAttached("LgGridColumnSpan", typeof(int), typeof(GridDefinitionsBehavior),
            new PropertyMetadata(1));
    /// <summary>
    /// Property that denotes whether the horizontal breakpoint setters where executed
    /// </summary>
    public static readonly DependencyProperty IsHorizontalBreakpointSettersActiveProperty =
        DependencyProperty.RegisterAttached("IsHorizontalBreakpointSettersActive", typeof(bool), 
            typeof(GridDefinitionsBehavior), new PropertyMetadata(false));

    /// <summary>
    /// Property that holds the size changed handler attached to the parent <see cref="ResponsiveGrid"/>
    /// </summary>
    private static readonly DependencyProperty SizeChangedHandlerProperty =
        DependencyProperty.RegisterAttached("SizeChangedHandler", typeof(SizeChangedEventHandler),
            typeof(GridDefinitionsBehavior), new PropertyMetadata(null));

    #region Getter & Setter

    /// <summary>
    /// Getter of property <see cref="IsDialogModeProperty"/>
    /// </summary>
    public static bool GetIsDialogMode(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsDialogModeProperty);
    }

    /// <summary>
    /// Setter of property <see cref="IsDialogModeProperty"/>
    /// </summary>
    public static void SetIsDialogMode(DependencyObject obj, bool value)
    {
        obj.SetValue(IsDialogModeProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="IsResponsiveProperty"/>
    /// </summary>
    public static bool GetIsResponsive(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsResponsiveProperty);
    }

    /// <summary>
    /// Setter of property <see cref="IsResponsiveProperty"/>
    /// </summary>
    public static void SetIsResponsive(DependencyObject obj, bool value)
    {
        obj.SetValue(IsResponsiveProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="HorizontalBreakpointProperty"/>
    /// </summary>
    public static double? GetHorizontalBreakpoint(DependencyObject obj)
    {
        return (double?)obj.GetValue(HorizontalBreakpointProperty);
    }

    /// <summary>
    /// Setter of property <see cref="HorizontalBreakpointProperty"/>
    /// </summary>
    public static void SetHorizontalBreakpoint(DependencyObject obj, double? value)
    {
        obj.SetValue(HorizontalBreakpointProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="SmGridRowProperty"/>
    /// </summary>
    public static int GetSmGridRow(DependencyObject obj)
    {
        return (int)obj.GetValue(SmGridRowProperty);
    }

    /// <summary>
    /// Setter of property <see cref="SmGridRowProperty"/>
    /// </summary>
    public static void SetSmGridRow(DependencyObject obj, int value)
    {
        obj.SetValue(SmGridRowProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="LgGridRowProperty"/>
    /// </summary>
    public static int GetLgGridRow(DependencyObject obj)
    {
        return (int)obj.GetValue(LgGridRowProperty);
    }

    /// <summary>
    /// Setter of property <see cref="LgGridRowProperty"/>
    /// </summary>
    public static void SetLgGridRow(DependencyObject obj, int value)
    {
        obj.SetValue(LgGridRowProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="SmGridColumnProperty"/>
    /// </summary>
    public static int GetSmGridColumn(DependencyObject obj)
    {
        return (int)obj.GetValue(SmGridColumnProperty);
    }

    /// <summary>
    /// Setter of property <see cref="SmGridColumnProperty"/>
    /// </summary>
    public static void SetSmGridColumn(DependencyObject obj, int value)
    {
        obj.SetValue(SmGridColumnProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="LgGridColumnProperty"/>
    /// </summary>
    public static int GetLgGridColumn(DependencyObject obj)
    {
        return (int)obj.GetValue(LgGridColumnProperty);
    }

    /// <summary>
    /// Setter of property <see cref="LgGridColumnProperty"/>
    /// </summary>
    public static void SetLgGridColumn(DependencyObject obj, int value)
    {
        obj.SetValue(LgGridColumnProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="SmGridRowSpanProperty"/>
    /// </summary>
    public static int GetSmGridRowSpan(DependencyObject obj)
    {
        return (int)obj.GetValue(SmGridRowSpanProperty);
    }

    /// <summary>
    /// Setter of property <see cref="SmGridRowSpanProperty"/>
    /// </summary>
    public static void SetSmGridRowSpan(DependencyObject obj, int value)
    {
        obj.SetValue(SmGridRowSpanProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="LgGridRowSpanProperty"/>
    /// </summary>
    public static int GetLgGridRowSpan(DependencyObject obj)
    {
        return (int)obj.GetValue(LgGridRowSpanProperty);
    }

    /// <summary>
    /// Setter of property <see cref="LgGridRowSpanProperty"/>
    /// </summary>
    public static void SetLgGridRowSpan(DependencyObject obj, int value)
    {
        obj.SetValue(LgGridRowSpanProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="SmGridColumnSpanProperty"/>
    /// </summary>
    public static int GetSmGridColumnSpan(DependencyObject obj)
    {
        return (int)obj.GetValue(SmGridColumnSpanProperty);
    }

    /// <summary>
    /// Setter of property <see cref="SmGridColumnSpanProperty"/>
    /// </summary>
    public static void SetSmGridColumnSpan(DependencyObject obj, int value)
    {
        obj.SetValue(SmGridColumnSpanProperty, value);
    }

    /// <summary>
    /// Getter of property <see cref="LgGridColumnSpanProperty"/>
    /// </summary>
    public static int GetLgGridColumnSpan(DependencyObject obj)
    {
        return (int)obj.GetValue(LgGridColumnSpanProperty);
    }

    /// <summary>
    /// Setter of property <see cref="LgGridColumnSpanProperty"/>
    /// </summary>
    public static void SetLgGridColumnSpan(DependencyObject obj, int value)
    {
        obj.SetValue(LgGridColumnSpanProperty, value);
    }

    /// <summary>
    /// Method to get property <see cref="IsHorizontalBreakpointSettersActiveProperty"/>
    /// </summary>
    public static bool GetIsHorizontalBreakpointSettersActive(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsHorizontalBreakpointSettersActiveProperty);
    }

    /// <summary>
    /// Method to set property <see cref="IsHorizontalBreakpointSettersActiveProperty"/>
    /// </summary>
    public static void SetIsHorizontalBreakpointSettersActive(DependencyObject obj, bool value)
    {
        obj.SetValue(IsHorizontalBreakpointSettersActiveProperty, value);
    }
    #endregion

    /// <summary>
    /// Shared callback for IsDialogMode and IsResponsive, so a change to either one rebuilds the
    /// SizeChanged subscription. It acts only on a FrameworkElement whose logical Parent is a
    /// ResponsiveGrid. For any other element, setting these properties has no effect.
    /// </summary>
    private static void OnIsResponsiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
            return;

        if (element.Parent is not ResponsiveGrid parentGrid)
            return;

        // The handler is stored on the element so this callback can find and remove it later.
        // Without that, every property change would add one more SizeChanged handler, and each
        // size change would update the element several times.
        var handler = element.GetValue(SizeChangedHandlerProperty) as SizeChangedEventHandler;

        if (handler is not null)
            parentGrid.SizeChanged -= handler;

        // Only IsResponsive decides whether a handler is attached. IsDialogMode just reaches this
        // callback and has no say here.
        if (GetIsResponsive(element))
        {
            // The closure captures this parentGrid. If the element is later moved to another grid,
            // the stored handler still points at the grid it was created for.
            handler = (_, _) =>
            {
                UpdateElement(parentGrid, element);
            };

            parentGrid.SizeChanged += handler;
            // Stored so the next call to this callback can unsubscribe exactly this delegate
            // instance.
            element.SetValue(SizeChangedHandlerProperty, handler);
        }
        else
        {
            // Not responsive: the handler has already been removed above, so only the stored
            // reference is cleared.
            element.ClearValue(SizeChangedHandlerProperty);
        }
    }

    /// <summary>
    /// Method to update the element based on size
    /// </summary>
    /// <param name="parentGrid">The <see cref="ResponsiveGrid"/> that contains this element</param>
    /// <param name="element">The responsive element</param>
    private static void UpdateElement(ResponsiveGrid parentGrid, FrameworkElement element)
    {
        // The element's own breakpoint wins over the grid's. Example: element value 600 and grid
        // value 900 gives 600; element value null gives 900.
        var breakpoint = GetHorizontalBreakpoint(element) ?? parentGrid.HorizontalBreakpoint;

        // The Lg values are applied only when the width first reaches the breakpoint, not on every
        // resize. Example with breakpoint 800: widths 820, 900 and 1000 in a row apply the Lg
        // values once, at 820. A width exactly equal to the breakpoint counts as large.
        if (parentGrid.ActualWidth >= breakpoint && !GetIsHorizontalBreakpointSettersActive(element))
        {
            // Set before applying the values, so later size changes above the breakpoint skip
            // straight through.
            SetIsHorizontalBreakpointSettersActive(element, true);
            SetLgGridDefinitions(element);
        }
        else
        {
            // Two cases return early. Either the width is still at or above the breakpoint and Lg
            // is already active, or the width is below it and Sm is already applied (flag false,
            // dialog mode true). The Sm values are written again only after Lg was active, or on
            // the first narrow size while IsDialogMode is still false.
            if (parentGrid.ActualWidth >= breakpoint ||
                (!GetIsHorizontalBreakpointSettersActive(element) && GetIsDialogMode(element)))
                return;

            SetIsHorizontalBreakpointSettersActive(element, false);
            // Setting IsDialogMode re-enters OnIsResponsiveChanged when the value actually
            // changes. That call replaces this element's SizeChanged handler with a fresh one.
            SetIsDialogMode(element, true);
            // These are ordinary local values on the Grid attached properties. Any Grid.Row,
            // Grid.Column or span set in XAML is overwritten once a breakpoint switch happens.
            SetSmGridDefinitions(element);
        }
    }

    /// <summary>
    /// Method to set the sm-definitions of a <see cref="FrameworkElement"/>
    /// </summary>
    private static void SetSmGridDefinitions(FrameworkElement element)
    {
        // Rows and columns default to 0 and spans to 1, so any Sm value left unset puts the
        // element in the first cell with no span.
        element.SetValue(Grid.RowProperty, GetSmGridRow(element));
        element.SetValue(Grid.ColumnProperty, GetSmGridColumn(element));
        element.SetValue(Grid.RowSpanProperty, GetSmGridRowSpan(element));
        element.SetValue(Grid.ColumnSpanProperty, GetSmGridColumnSpan(element));
    }

    /// <summary>
    /// Method to set the lg-definitions of a <see cref="FrameworkElement"/>
    /// </summary>
    private static void SetLgGridDefinitions(FrameworkElement element)
    {
        // Same defaults as for Sm: 0 for row and column, 1 for spans.
        element.SetValue(Grid.RowProperty, GetLgGridRow(element));
        element.SetValue(Grid.ColumnProperty, GetLgGridColumn(element));
        element.SetValue(Grid.RowSpanProperty, GetLgGridRowSpan(element));
        element.SetValue(Grid.ColumnSpanProperty, GetLgGridColumnSpan(element));
    }
}
