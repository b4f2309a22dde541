/*
 * Backs a status card for one sale-order allocation stage. The bound Type picks which footer
 * template and JSON model render the Footer text. Changes to Footer call ApplyFooter. Changes to
 * Items or Value call CheckDefaultState, which reads the current values of both, so either can be
 * set first. Type has no change callback, so it must be set before Footer for the footer to
 * appear. Once the card is collapsed with items present, clicks on its border toggle Collapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Models.Shared.Enums.SaleOrder.AllocationLifecycle;
using OMS.Models.Shared.SaleOrder.AllocationLifecycle;
using OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels;

namespace OMS.UserControls.Orders.SaleOrder;

public partial class SaleOrderAllocationStatusCardControl : UserControl
{
    /// <summary>
    /// Selects the footer layout in ApplyFooter and defaults to Unknown, for which no footer is
    /// built. Changing Type on its own rebuilds nothing.
    /// </summary>
    public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(
        nameof(Type),
        typeof(SaleOrderAllocationLifecycleType),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(SaleOrderAllocationLifecycleType.Unknown)
    );

    public SaleOrderAllocationLifecycleType Type
    {
        get => (SaleOrderAllocationLifecycleType)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
        nameof(Header),
        typeof(string),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(null)
    );

    public string Header
    {
        get => (string)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title),
        typeof(string),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(null)
    );

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public static readonly DependencyProperty QtyProperty = DependencyProperty.Register(
        nameof(Qty),
        typeof(decimal?),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(null)
    );

    public decimal? Qty
    {
        get => (decimal?)GetValue(QtyProperty);
        set => SetValue(QtyProperty, value);
    }

    public static readonly DependencyProperty UnitOfMeasureProperty = DependencyProperty.Register(
        nameof(UnitOfMeasure),
        typeof(string),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(null)
    );

    public string UnitOfMeasure
    {
        get => (string)GetValue(UnitOfMeasureProperty);
        set => SetValue(UnitOfMeasureProperty, value);
    }

    /// <summary>
    /// Holds the footer as JSON text. Each change is parsed into the model type that Type chooses
    /// and is shown through FooterCC.
    /// </summary>
    public static readonly DependencyProperty FooterProperty = DependencyProperty.Register(
        nameof(Footer),
        typeof(string),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(null, OnFooterChanged)
    );

    public string Footer
    {
        get => (string)GetValue(FooterProperty);
        set => SetValue(FooterProperty, value);
    }

    /// <summary>
    /// Holds the stage's status points. Assigning a new list reruns CheckDefaultState, but adding
    /// or removing entries in the same list raises no callback.
    /// </summary>
    public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
        nameof(Items),
        typeof(IList<SaleOrderAllocationStatusPointDto>),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(null, OnItemsChanged)
    );

    public IList<SaleOrderAllocationStatusPointDto> Items
    {
        get => (IList<SaleOrderAllocationStatusPointDto>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    /// <summary>
    /// Paired with Items in CheckDefaultState. A null or empty Value leaves Collapsed as it is.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        nameof(Value),
        typeof(string),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(null, OnValueChanged)
    );

    public string Value
    {
        get => (string)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public static readonly DependencyProperty OpenDocumentCommandProperty = DependencyProperty.Register(
        nameof(OpenDocumentCommand),
        typeof(ICommand),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(null)
    );

    public ICommand OpenDocumentCommand
    {
        get => (ICommand)GetValue(OpenDocumentCommandProperty);
        set => SetValue(OpenDocumentCommandProperty, value);
    }

    /// <summary>
    /// Set to true by CheckDefaultState and flipped by clicks on the border.
    /// </summary>
    public static readonly DependencyProperty CollapsedProperty = DependencyProperty.Register(
        nameof(Collapsed),
        typeof(bool),
        typeof(SaleOrderAllocationStatusCardControl),
        new PropertyMetadata(false)
    );

    public bool Collapsed
    {
        get => (bool)GetValue(CollapsedProperty);
        set => SetValue(CollapsedProperty, value);
    }

    /// <summary>
    /// The callbacks are static and receive only the DependencyObject, so the as-cast with ?. turns
    /// any other owner into a no-op.
    /// </summary>
    private static void OnFooterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        (d as SaleOrderAllocationStatusCardControl)?.ApplyFooter();

    private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        (d as SaleOrderAllocationStatusCardControl)?.CheckDefaultState();

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        (d as SaleOrderAllocationStatusCardControl)?.CheckDefaultState();

    public SaleOrderAllocationStatusCardControl() => InitializeComponent();

    /// <summary>
    /// Maps Type to a resource key and a footer model. The Footer JSON is deserialized with
    /// Newtonsoft.Json, the result becomes FooterCC.Content, and the matching DataTemplate renders
    /// it. For Unknown or an empty Footer the method returns early and leaves any earlier footer in
    /// place.
    /// </summary>
    private void ApplyFooter()
    {
        if (Type == SaleOrderAllocationLifecycleType.Unknown || string.IsNullOrEmpty(Footer))
        {
            return;
        }

        switch (Type)
        {
            // MtoBuilderItem has no footer model, so FooterCC keeps whatever template and content
            // it already had.
            case SaleOrderAllocationLifecycleType.MtoBuilderItem:
                break;
            case SaleOrderAllocationLifecycleType.Stock:
                // FindResource throws if the key is not found, and the as-cast yields null for a
                // resource that is not a DataTemplate.
                FooterCC.ContentTemplate = FindResource("SaleOrderAllocationStatusCardInStockFooter") as DataTemplate;
                // Malformed JSON makes DeserializeObject throw out of the Footer property-change
                // callback.
                FooterCC.Content =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<SaleOrderItemInStockAllocationLifecycleFooter>(
                        Footer
                    );
                break;
            case SaleOrderAllocationLifecycleType.Purchasing:
                FooterCC.ContentTemplate =
                    FindResource("SaleOrderAllocationStatusCardPurchasingFooter") as DataTemplate;
                FooterCC.Content =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<SaleOrderItemPurchasingAllocationLifecycleFooter>(
                        Footer
                    );
                break;
            case SaleOrderAllocationLifecycleType.Production:
                FooterCC.ContentTemplate =
                    FindResource("SaleOrderAllocationStatusCardProductionFooter") as DataTemplate;
                FooterCC.Content =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<SaleOrderItemProductionAllocationLifecycleFooter>(
                        Footer
                    );
                break;
            case SaleOrderAllocationLifecycleType.ProductionLine:
                FooterCC.ContentTemplate =
                    FindResource("SaleOrderAllocationStatusCardProductionLineFooter") as DataTemplate;
                FooterCC.Content =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<SaleOrderItemProductionLineAllocationLifecycleFooter>(
                        Footer
                    );
                break;
            case SaleOrderAllocationLifecycleType.Shipping:
                FooterCC.ContentTemplate =
                    FindResource("SaleOrderAllocationStatusCardShippingFooter") as DataTemplate;
                FooterCC.Content =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<SaleOrderItemShippingAllocationLifecycleFooter>(
                        Footer
                    );
                break;
            // Any Type value without a case above throws here, so a new lifecycle type needs its
            // own case.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Collapses the card when Value is set and every point is finished. For example, Value "12"
    /// with three points that are all Completed collapses the card and enables the toggle. Value
    /// "12" with no points collapses it with no toggle. One pending point, or an empty Value,
    /// returns without change.
    /// </summary>
    private void CheckDefaultState()
    {
        if (string.IsNullOrEmpty(Value) || !(Items == null || Items.Count == 0 || Items.All(x => x.State == SaleOrderAllocationStatusPointStatus.Completed)))
        {
            return;
        }

        // This method only ever sets Collapsed to true; expanding the card again is left to the
        // border toggle.
        Collapsed = true;

        if (Items?.Count > 0)
        {
            Border.Cursor = Cursors.Hand;
            // The handler is removed before it is added, so repeated changes leave a single
            // toggle on the border. The toggle is offered only when there are items to show.
            Border.MouseDown -= OnBorderMouseDown;
            Border.MouseDown += OnBorderMouseDown;
        }
    }

    /// <summary>
    /// Flips Collapsed on a press of any mouse button over the border. This handler is attached
    /// only by CheckDefaultState.
    /// </summary>
    private void OnBorderMouseDown(object sender, MouseButtonEventArgs e)
    {
        Collapsed = !Collapsed;
    }
}
