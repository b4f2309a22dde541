/*
 * Shows a sale-order allocation timeline. Whenever a new Items list is assigned, it flags the
 * list's first and last status points so their templates can draw the ends of the line. The flags
 * are written onto the DTOs themselves, so the caller's objects are changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Models.Shared.SaleOrder.AllocationLifecycle;

namespace OMS.UserControls.Orders.SaleOrder;

public partial class SaleOrderAllocationTimelineControl : UserControl
{
    public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
        nameof(Items),
        typeof(IList<SaleOrderAllocationStatusPointDto>),
        typeof(SaleOrderAllocationTimelineControl),
        new PropertyMetadata(null, PropertyChangedCallback)
    );

    public IList<SaleOrderAllocationStatusPointDto> Items
    {
        get => (IList<SaleOrderAllocationStatusPointDto>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    public static readonly DependencyProperty OpenDocumentCommandProperty = DependencyProperty.Register(
        nameof(OpenDocumentCommand),
        typeof(ICommand),
        typeof(SaleOrderAllocationTimelineControl),
        new PropertyMetadata(null)
    );

    public ICommand OpenDocumentCommand
    {
        get => (ICommand)GetValue(OpenDocumentCommandProperty);
        set => SetValue(OpenDocumentCommandProperty, value);
    }

    private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        (d as SaleOrderAllocationTimelineControl)?.UpdateItems();

    public SaleOrderAllocationTimelineControl() => InitializeComponent();

    /// <summary>
    /// With a single item, the same DTO gets both FirstPoint and LastPoint. A null or empty list is
    /// left untouched.
    /// </summary>
    private void UpdateItems()
    {
        if (Items?.Count > 0)
        {
            Items.First().FirstPoint = true;
            Items.Last().LastPoint = true;
        }
    }
}
