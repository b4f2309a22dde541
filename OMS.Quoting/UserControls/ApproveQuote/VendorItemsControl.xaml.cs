/*
 * Keeps the vendor item grid's scroll viewers aligned: the items viewer drives the headers, the
 * totals row and the requested-items column, and the totals and requested-items viewers drive the
 * items viewer back.
 */
using System.Windows.Controls;

namespace OMS.Quoting.UserControls.ApproveQuote;

public partial class VendorItemsControl : UserControl
{
    public VendorItemsControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The vertical offset goes to the requested-items column, and the horizontal offset goes to
    /// both the headers and the totals.
    /// </summary>
    private void ItemsScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        RequestedItemsVerticalScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
        TotalHorizontalScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
        HeadersScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
    }

    private void TotalHorizontalScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        HeadersScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
        ItemsScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
    }

    private void RequestedItemsVerticalScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        ItemsScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
    }
}
