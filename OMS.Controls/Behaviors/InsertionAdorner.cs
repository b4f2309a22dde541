#region

using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

#endregion

namespace OMS.Controls.Behaviors;

/// <summary>
/// Adorner over a grid row used while dragging a row.
/// Paints a horizontal indicator above or below the row.
/// </summary>
internal sealed class InsertionAdorner : Adorner
{
    private readonly Pen _linePen;
    private bool _below;

    /// <summary>
    /// The adorner ignores hit testing so the drag and drop events still reach the row under it.
    /// </summary>
    public InsertionAdorner(UIElement adornedElement, Brush? lineBrush)
        : base(adornedElement)
    {
        IsHitTestVisible = false;
        _linePen = CreatePen(lineBrush);
    }

    /// <summary>
    /// A null brush falls back to the system highlight brush. The pen is frozen so the same 2-pixel
    /// pen can be reused on every render.
    /// </summary>
    private static Pen CreatePen(Brush? lineBrush)
    {
        var brush = lineBrush ?? SystemColors.HighlightBrush;
        var pen = new Pen(brush, 2.0);
        if (pen.CanFreeze) pen.Freeze();
        return pen;
    }

    /// <summary>Places the indicator above or below the row and re-renders it.</summary>
    public void Update( bool below)
    {
        _below = below;
        InvalidateVisual();
    }

    /// <summary>
    /// The line spans the full row width, at y = 0 for above or at ActualHeight for below. For
    /// example, a 24-high row draws at y = 24.
    /// </summary>
    protected override void OnRender(DrawingContext drawingContext)
    {
        var element = (FrameworkElement)AdornedElement;
        var h = element.ActualHeight;
        var y = _below ? h : 0;
        drawingContext.DrawLine(_linePen, new Point(0, y), new Point(element.ActualWidth, y));
    }

    /// <summary>Gets the AdornerLayer for a visual.</summary>
    public static AdornerLayer? GetLayer(Visual element) => AdornerLayer.GetAdornerLayer(element);
}
