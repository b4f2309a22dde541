/*
 * Lets a DevExpress grid sort only when the click lands on a sort glyph. The grid carries
 * SortOnGlyphOnly, glyph elements in header templates carry IsSortGlyph, and ShouldSuppressSort
 * combines the two for a given click source.
 */
using System.Windows;
using System.Windows.Media;

namespace OMS.View.Core.Extensions;

public static class GridSortGlyphExtensions
{
    public static readonly DependencyProperty SortOnGlyphOnlyProperty = DependencyProperty.RegisterAttached(
        "SortOnGlyphOnly", typeof(bool), typeof(GridSortGlyphExtensions), new PropertyMetadata(default(bool)));

    public static readonly DependencyProperty IsSortGlyphProperty = DependencyProperty.RegisterAttached(
        "IsSortGlyph", typeof(bool), typeof(GridSortGlyphExtensions), new PropertyMetadata(default(bool)));

    public static bool GetSortOnGlyphOnly(DependencyObject element)
    {
        return (bool)element.GetValue(SortOnGlyphOnlyProperty);
    }

    public static void SetSortOnGlyphOnly(DependencyObject element, bool value)
    {
        element.SetValue(SortOnGlyphOnlyProperty, value);
    }

    public static bool GetIsSortGlyph(DependencyObject element)
    {
        return (bool)element.GetValue(IsSortGlyphProperty);
    }

    public static void SetIsSortGlyph(DependencyObject element, bool value)
    {
        element.SetValue(IsSortGlyphProperty, value);
    }

    /// <summary>
    /// Returns false whenever the grid lacks SortOnGlyphOnly, without inspecting the source.
    /// </summary>
    public static bool ShouldSuppressSort(DevExpress.Xpf.Grid.GridControl dataGrid, object clickSource)
    {
        return GetSortOnGlyphOnly(dataGrid) && !IsClickOnSortGlyph(clickSource);
    }

    /// <summary>
    /// Walks visual parents upward. A marked element counts even if it is the column header itself,
    /// since that test runs before the header stops the search. A null source returns false. A
    /// non-visual source such as a content element also ends the walk with false, because
    /// VisualTreeHelper.GetParent accepts only a Visual or Visual3D.
    /// </summary>
    private static bool IsClickOnSortGlyph(object source)
    {
        for (var element = source as DependencyObject; element != null; element = VisualTreeHelper.GetParent(element))
        {
            if (GetIsSortGlyph(element))
            {
                return true;
            }
            if (element is DevExpress.Xpf.Grid.GridColumnHeaderBase)
            {
                return false;
            }
            if (element is not Visual && element is not System.Windows.Media.Media3D.Visual3D)
            {
                return false;
            }
        }
        return false;
    }
}
