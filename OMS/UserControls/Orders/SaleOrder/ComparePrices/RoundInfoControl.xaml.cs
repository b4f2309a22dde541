/*
 * Shows a compact badge that summarises the vendor quotes and purchase orders attached to a quote
 * request, and turns clicks on it into commands. When CommonQuoteRequestInfo changes, the static
 * change handler first hides everything. It then picks one of two layouts: a split Left/Right
 * badge when both vendor quotes and purchase orders with an Id exist, or a single ellipse when
 * only one kind does. Each badge gets a short label, a width and a background brush derived from a
 * status, and the handler records which BusinessObjectType each area stands for. OnApplyTemplate
 * wires the clickable areas so that ClickCommand receives the matching BusinessObjectType.
 */
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using OMS.Shared.Common.Extensions;

namespace OMS.UserControls.Orders.SaleOrder.ComparePrices
{
    public partial class RoundInfoControl : UserControl
    {
        /// <summary>
        /// Badge width for a single order; ExWidth below is the wider size used when the label
        /// carries a count such as "3 PO".
        /// </summary>
        private const double DefaultWidth = 20;
        private const double ExWidth = 25;

        /// <summary>
        /// Badge labels: AO and RO for vendor quotes of type AvailableOrder and RateQuote, PO for
        /// purchase orders.
        /// </summary>
        private const string AO = "AO";
        private const string RO = "RO";
        private const string PO = "PO";

        /// <summary>
        /// Set to true when the split Left/Right layout is shown and to false for the single
        /// layout; only the CommonQuoteRequestInfo change handler assigns it.
        /// </summary>
        protected bool IsMultiple;
        /// <summary>
        /// Command parameters sent by the click handlers: Main for the single layout, Left and
        /// Right for the two halves of the split layout. They keep their last assigned values when
        /// a later model hides the control.
        /// </summary>
        protected BusinessObjectType MainBusinessObjectType;
        protected BusinessObjectType LeftBusinessObjectType;
        protected BusinessObjectType RightBusinessObjectType;

        /// <summary>
        /// Every new value runs OnCommonQuoteRequestInfoChanged, which rebuilds the whole badge;
        /// setting it to null hides the control.
        /// </summary>
        public static readonly DependencyProperty CommonQuoteRequestInfoProperty = DependencyProperty.Register("CommonQuoteRequestInfo", typeof(CommonQuoteRequestInfoModel), typeof(RoundInfoControl), new PropertyMetadata(null,OnCommonQuoteRequestInfoChanged));

        /// <summary>
        /// Executed with a BusinessObjectType parameter when a badge area is clicked; while it is
        /// null, clicks do nothing.
        /// </summary>
        public static readonly DependencyProperty ClickCommandProperty = DependencyProperty.Register("ClickCommand", typeof(ICommand), typeof(RoundInfoControl), new PropertyMetadata(null, OnClickCommandChanged));

        public CommonQuoteRequestInfoModel CommonQuoteRequestInfo
        {
            get => (CommonQuoteRequestInfoModel)GetValue(CommonQuoteRequestInfoProperty);
            set => SetValue(CommonQuoteRequestInfoProperty, value);
        }

        public ICommand ClickCommand
        {
            get => (ICommand)GetValue(ClickCommandProperty);
            set => SetValue(ClickCommandProperty, value);
        }

        public RoundInfoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hooks the left-button-up events of the single badge and of both halves of the split
        /// badge. Each handler is removed before it is added, so applying the template more than
        /// once does not stack duplicate subscriptions.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            SingleOrder.MouseLeftButtonUp -= GridMouseLeftButtonUp;
            SingleOrder.MouseLeftButtonUp += GridMouseLeftButtonUp;

            // The border and its text block share one handler, so a click on either the coloured
            // area or its label reports the left object type.
            LeftBorder.MouseLeftButtonUp -= LeftMouseLeftButtonUp;
            LeftBorder.MouseLeftButtonUp += LeftMouseLeftButtonUp;
            LeftTextBlock.MouseLeftButtonUp -= LeftMouseLeftButtonUp;
            LeftTextBlock.MouseLeftButtonUp += LeftMouseLeftButtonUp;


            RightBorder.MouseLeftButtonUp -= RightMouseLeftButtonUp;
            RightBorder.MouseLeftButtonUp += RightMouseLeftButtonUp;
            RightTextBlock.MouseLeftButtonUp -= RightMouseLeftButtonUp;
            RightTextBlock.MouseLeftButtonUp += RightMouseLeftButtonUp;
        }

        /// <summary>
        /// Clicks on the single layout pass MainBusinessObjectType; the null-conditional call makes
        /// an unbound control ignore clicks.
        /// </summary>
        private void GridMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickCommand?.Execute(MainBusinessObjectType);
        }

        private void LeftMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickCommand?.Execute(LeftBusinessObjectType);
        }

        private void RightMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickCommand?.Execute(RightBusinessObjectType);
        }

        /// <summary>
        /// Ranks purchase-order statuses so that OrderBy(...).First() can pick the status whose
        /// colour stands for a group of orders. The lower number wins: Assigned (1) comes first,
        /// then Sent (2), Received (3), Draft (4) and so on up to PendingPickup (11). Any status
        /// not listed returns 0 and so outranks every listed one. Example: Received, Sent and
        /// InShipping rank 3, 2 and 6, so Sent is chosen.
        /// </summary>
        private static int SortByPoStatus(PurchaseOrderStatus c)
        {
            int resultValue = 0;

            switch (c)
            {
                case PurchaseOrderStatus.Assigned:
                    resultValue = 1;
                    break;

                case PurchaseOrderStatus.Closed:
                    resultValue = 5;
                    break;

                case PurchaseOrderStatus.ConfirmedByVendor:
                    resultValue = 8;
                    break;

                case PurchaseOrderStatus.Draft:
                    resultValue = 4;
                    break;

                case PurchaseOrderStatus.InProduction:
                    resultValue = 9;
                    break;

                case PurchaseOrderStatus.InShipping:
                    resultValue = 6;
                    break;

                case PurchaseOrderStatus.PartialReceived:
                    resultValue = 7;
                    break;

                case PurchaseOrderStatus.PartiallyShipped:
                    resultValue = 10;
                    break;

                case PurchaseOrderStatus.PendingPickup:
                    resultValue = 11;
                    break;

                case PurchaseOrderStatus.Received:
                    resultValue = 3;
                    break;

                case PurchaseOrderStatus.Sent:
                    resultValue = 2;
                    break;
            }

            return resultValue;
        }

        /// <summary>
        /// Rebuilds the badge from the new model. Existence is tested only on entries with a
        /// non-null Id, but the later counts, labels and status picks use the whole lists. A null
        /// model, or one with neither kind present, ends with the control hidden.
        /// </summary>
        private static void OnCommonQuoteRequestInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instanceControl = (RoundInfoControl)d;
            instanceControl.Hide();
            var commonQuoteRequestInfoModel = (CommonQuoteRequestInfoModel)e.NewValue;
            if (commonQuoteRequestInfoModel != null)
            {
                // A null list and a list with no Id-bearing entry both give false, because the
                // nullable result of Any is compared with true.
                var existsPurchaseOrders = commonQuoteRequestInfoModel.PurchaseOrderInfos?.Any(c => c.Id != null) == true;

                if (existsPurchaseOrders)
                {
                    var existsVendorQuoteOrders = commonQuoteRequestInfoModel.VendorQuoteInfos?.Any(c => c.Id != null) == true;

                    if (existsVendorQuoteOrders)
                    {
                        // Both kinds exist, so the split layout is used, with the vendor quote on
                        // the left and the purchase orders on the right.
                        instanceControl.IsMultiple = true;

                        instanceControl.LeftBusinessObjectType = BusinessObjectType.VendorQuote;
                        instanceControl.RightBusinessObjectType = BusinessObjectType.PurchaseOrder;

                        // The left half reflects only the first vendor quote, even when there are
                        // several. Its label is AO or RO according to QuoteType; any other quote
                        // type leaves the previous text in place.
                        var firstVq = commonQuoteRequestInfoModel.VendorQuoteInfos[0];



                        instanceControl.LeftBorder.Background = GetColorByVendorQuoteStatus(commonQuoteRequestInfoModel.VendorQuoteInfos[0].Status);
                        if (firstVq.QuoteType == VendorQuoteType.AvailableOrder)
                        {
                            instanceControl.LeftTextBlock.Text = AO;
                        }
                        else if (firstVq.QuoteType == VendorQuoteType.RateQuote)
                        {
                            instanceControl.LeftTextBlock.Text = RO;
                        }

                        // One purchase order gets a plain "PO" at the default width. Several get a
                        // count label such as "3 PO" at the wider width, coloured by the
                        // top-ranked status from SortByPoStatus.
                        if (commonQuoteRequestInfoModel.PurchaseOrderInfos.Count == 1)
                        {
                            instanceControl.RightBorder.Width = DefaultWidth;
                            instanceControl.RightTextBlock.Text = PO;

                            instanceControl.RightBorder.Background = GetColorByPurchaseOrderStatus(commonQuoteRequestInfoModel.PurchaseOrderInfos[0].Status);
                        }
                        else
                        {
                            instanceControl.RightBorder.Width = ExWidth;
                            var resultPoCount = commonQuoteRequestInfoModel.PurchaseOrderInfos.Count();
                            instanceControl.RightTextBlock.Text = $"{resultPoCount} {PO}";

                            var resultStatusInModel = commonQuoteRequestInfoModel.PurchaseOrderInfos.Select(c => c.Status).OrderBy(SortByPoStatus).First();

                            instanceControl.RightBorder.Background = GetColorByPurchaseOrderStatus(resultStatusInModel);
                        }

                        instanceControl.LeftBorder.Width = DefaultWidth;
                        // Passing false selects the split layout; the widths must already be set
                        // because ChangeState leaves them alone.
                        instanceControl.ChangeState(false);
                    }
                    else
                    {
                        // Only purchase orders exist, so the single ellipse is used. The list
                        // holds at least one entry here because Any found one, so one of the two
                        // count branches below runs.
                        instanceControl.MainBusinessObjectType = BusinessObjectType.PurchaseOrder;
                        instanceControl.IsMultiple = false;
                        if (commonQuoteRequestInfoModel.PurchaseOrderInfos.Count == 1)
                        {
                            instanceControl.Ellipse.Width = DefaultWidth;
                            instanceControl.TextBox.Text = PO;

                            var poStatus = commonQuoteRequestInfoModel.PurchaseOrderInfos[0];

                            instanceControl.Ellipse.Background = GetColorByPurchaseOrderStatus(poStatus.Status);
                        }
                        else if (commonQuoteRequestInfoModel.PurchaseOrderInfos.Count > 1)
                        {
                            instanceControl.Ellipse.Width = ExWidth;
                            instanceControl.TextBox.Text = $"{commonQuoteRequestInfoModel.PurchaseOrderInfos.Count()} {PO}";

                            var resultStatusInModel = commonQuoteRequestInfoModel.PurchaseOrderInfos.Select(c => c.Status).OrderBy(SortByPoStatus).First();

                            instanceControl.Ellipse.Background = GetColorByPurchaseOrderStatus(resultStatusInModel);
                        }


                        instanceControl.ChangeState(true);
                    }
                }
                else
                {
                    // No purchase order with an Id exists, so the badge depends on vendor quotes
                    // alone.
                    var existsVendorQuoteOrders = commonQuoteRequestInfoModel.VendorQuoteInfos?.Any(c => c.Id != null) == true;

                    if (existsVendorQuoteOrders)
                    {
                        // Only vendor quotes exist, so the single ellipse is used. A single quote
                        // is labelled by its type. Several quotes are labelled with the count plus
                        // AO whatever their types, and are coloured by the lowest
                        // VendorQuoteStatus from Min(), which follows the enum's own ordering
                        // rather than a custom ranking.
                        instanceControl.MainBusinessObjectType = BusinessObjectType.VendorQuote;
                        instanceControl.IsMultiple = false;

                        if (commonQuoteRequestInfoModel.VendorQuoteInfos.Count == 1)
                        {
                            var vqOrderInfo = commonQuoteRequestInfoModel.VendorQuoteInfos[0];
                            if (vqOrderInfo.QuoteType == VendorQuoteType.AvailableOrder)
                            {
                                instanceControl.TextBox.Text = AO;
                            }
                            else if (vqOrderInfo.QuoteType == VendorQuoteType.RateQuote)
                            {
                                instanceControl.TextBox.Text = RO;
                            }

                            instanceControl.Ellipse.Width = DefaultWidth;
                            instanceControl.Ellipse.Background = GetColorByVendorQuoteStatus(vqOrderInfo.Status);
                        }
                        else if (commonQuoteRequestInfoModel.VendorQuoteInfos.Count > 1)
                        {
                            instanceControl.Ellipse.Width = ExWidth;
                            instanceControl.TextBox.Text = $"{commonQuoteRequestInfoModel.VendorQuoteInfos.Count()} {AO}";
                            var resultStatusInModel = commonQuoteRequestInfoModel.VendorQuoteInfos.Select(c => c.Status).Min();

                            instanceControl.Ellipse.Background = GetColorByVendorQuoteStatus(resultStatusInModel);
                        }

                        instanceControl.ChangeState(true);
                    }
                    else
                    {
                        instanceControl.Hide();
                    }
                }
            }
            else
            {
                instanceControl.Hide();
            }
        }

        /// <summary>
        /// Collapses all badge widths to zero and makes both layouts transparent and unclickable,
        /// so nothing shows or reacts until ChangeState is called.
        /// </summary>
        public void Hide()
        {
            RightBorder.Width = Ellipse.Width = LeftBorder.Width = 0;
            Multiple.Opacity = 0;
            SingleOrder.Opacity = 0;
            Multiple.IsHitTestVisible = false;
            SingleOrder.IsHitTestVisible = false;
        }

        /// <summary>
        /// Shows the single layout when single is true and the split one otherwise, making the
        /// other layout transparent and ignoring hits. Widths are not touched, so the caller sizes
        /// the badges beforehand, as the change handler does.
        /// </summary>
        public void ChangeState(bool single)
        {
            if (single)
            {
                // The hidden layout's properties are written only when they are not already in the
                // hidden state.
                if (Multiple.IsHitTestVisible || Multiple.Opacity != 0)
                {
                    Multiple.Opacity = 0;
                    Multiple.IsHitTestVisible = false;
                }

                SingleOrder.IsHitTestVisible = true;
                SingleOrder.Opacity = 1;
            }
            else
            {
                if (SingleOrder.IsHitTestVisible || SingleOrder.Opacity != 0)
                {
                    SingleOrder.IsHitTestVisible = false;
                    SingleOrder.Opacity = 0;
                }

                Multiple.IsHitTestVisible = true;
                Multiple.Opacity = 1;
            }
        }

        /// <summary>
        /// The GetEnumColor extension supplies the status colour as a string, which BrushConverter
        /// parses. The result is returned only if it is a SolidColorBrush; otherwise the method
        /// returns null. The purchase-order variant below works the same way for its enum.
        /// </summary>
        private static Brush GetColorByVendorQuoteStatus(VendorQuoteStatus status)
        {
            string colorHash = status.GetEnumColor();
            var brushConverter = new BrushConverter();
            return brushConverter.ConvertFromString(colorHash) as SolidColorBrush;
        }

        private static Brush GetColorByPurchaseOrderStatus(PurchaseOrderStatus status)
        {
            string colorHash = status.GetEnumColor();
            var brushConverter = new BrushConverter();
            return brushConverter.ConvertFromString(colorHash) as SolidColorBrush;
        }

        /// <summary>
        /// Change callback registered for ClickCommand; it is empty because each click handler
        /// reads the current command when it fires.
        /// </summary>
        private static void OnClickCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { }
    }   
}
