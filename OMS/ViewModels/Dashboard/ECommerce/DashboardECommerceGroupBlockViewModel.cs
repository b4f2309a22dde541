/*
 * Coordinates one channel's group of e-commerce dashboard blocks: orders, sales, channel pulse and
 * shipment tracking. InitializeInternal sets the busy state, initializes each child block, then
 * calls Refresh, which fetches each block's data from DashboardService in turn, keyed by
 * ChannelId. The loads run strictly one after another, and no change notifications go out until
 * every load has finished. The commands open detail panels on the parent DashboardViewModel. Order
 * and shipment-tracking commands first query the service with a date window and a status filter,
 * while channel-pulse commands pass lists that LoadChannelPulse already stored on the ChannelPulse
 * block.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Utils.Helpers.Messenger;
using OMS.Controls;
using OMS.Managers;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.ECommerce;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dashboard.ECommerce
{
    public partial class DashboardECommerceGroupBlockViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the parent dashboard only through a weak reference, so this block does not keep
        /// the parent alive. ParentViewModel reads its target and returns null if it was never set.
        /// </summary>
        WeakReferenceEx<DashboardViewModel> _parentViewModel;

        #endregion

        /// <summary>
        /// The single data source for every Load method and every detail query in this class.
        /// </summary>
        private readonly DashboardService _dashboardService;
        private readonly NavigationExplorer _navigationExplorer;

        /// <summary>
        /// The four child blocks are injected ready-made, and this constructor only stores them.
        /// They are initialized later, in InitializeInternal, before their first Refresh.
        /// </summary>
        public DashboardECommerceGroupBlockViewModel(NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams, DashboardService dashboardService, DashboardECommerceOrdersBlockViewModel shipments,
            DashboardECommerceSalesBlockViewModel sales, DashboardECommerceChannelPulseBlockViewModel channelPulse,
            DashboardECommerceShipmentTrackingBlockViewModel shipmentTracking, NavigationExplorer navigationExplorer) :
            base(navigationManager, messenger, viewParams)
        {
            _dashboardService = dashboardService;
            Orders = shipments;
            Sales = sales;
            ChannelPulse = channelPulse;
            ShipmentTracking = shipmentTracking;
            _navigationExplorer = navigationExplorer;
        }

        #region Properties

        /// <summary>
        /// The key for every service call made here, for both summaries and details. It needs to be
        /// set before initialization, because InitializeInternal ends with a Refresh that reads it.
        /// </summary>
        public long ChannelId { get; set; }

        private string _channelName;

        public string ChannelName
        {
            get { return _channelName; }
            set { _channelName = value; }
        }

        private ECommerceChannelStoreType _channelStoreType;

        public ECommerceChannelStoreType ChannelStoreType
        {
            get { return _channelStoreType; }
            set { _channelStoreType = value; }
        }
        #endregion

        /// <summary>
        /// Every detail-panel command ends in a call on this parent. It therefore has to be
        /// assigned, and still alive, before any command that finds data runs.
        /// </summary>
        public DashboardViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<DashboardViewModel>(value); }
        }

        public DashboardECommerceOrdersBlockViewModel Orders { get; set; }

        public DashboardECommerceSalesBlockViewModel Sales { get; set; }

        public DashboardECommerceChannelPulseBlockViewModel ChannelPulse { get; set; }

        public DashboardECommerceShipmentTrackingBlockViewModel ShipmentTracking { get; set; }

        /// <summary>
        /// Reloads all four blocks in a fixed sequence: orders, sales, channel pulse, then shipment
        /// tracking. Each await finishes before the next request starts, so a failure in one load
        /// leaves the later blocks with their previous values.
        /// </summary>
        public async Task Refresh()
        {
            await LoadOrders();
            await LoadSales();
            await LoadChannelPulse();
            await LoadShipmentTracking();

            // Map sets the counts without raising them, so the blocks announce them here.
            Orders.RaisePropertiesChanged();
            ShipmentTracking.RaisePropertiesChanged();
        }

        /// <summary>
        /// The base initialization runs first. Each child's Initialize then completes before
        /// Refresh maps data into it.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            try
            {
                // Wait(true) is paired with the Wait(false) in the finally block. The busy state
                // is therefore cleared even if a child initialization or Refresh throws, and the
                // exception still propagates.
                Wait(true);
                await Orders.Initialize();
                await Sales.Initialize();
                await ChannelPulse.Initialize();
                await ShipmentTracking.Initialize();
                // Refresh performs the first data load, so opening the group and refreshing it
                // later share the same code path.
                await Refresh();
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Fetches one summary list for the channel, with one row per date range. It then derives
        /// paired regular and LTL totals from it for the no-stock, canceled, ready-to-ship and
        /// shipped counts.
        /// </summary>
        private async Task LoadOrders()
        {
            var data = await _dashboardService.LoadECommerceOrdersSummary(ChannelId);
            // Map receives the raw rows before the totals below are written. The totals are
            // computed from the same data object, not read back from the block.
            Orders.Map(data);
            // With isNoStock set, the status argument is never consulted. The no-stock bucket
            // takes precedence over any status in OrderStatusSummary.
            Orders.NoStockLtl =
                OrderStatusSummary<DashboardECommerceOrdersSummaryModel>(data, isNoStock: true,
                    isLtl: true);
            Orders.NoStock =
                OrderStatusSummary<DashboardECommerceOrdersSummaryModel>(data,
                    isNoStock: true);

            // The status values are passed as plain ints. OrderStatusSummary compares them against
            // the int-cast enum members in its switch, so any other value falls through to the
            // all-orders bucket.
            Orders.CanceledLtl =
                OrderStatusSummary<DashboardECommerceOrdersSummaryModel>(data, (int) OrderStatus.Voided,
                    true);
            Orders.Canceled =
                OrderStatusSummary<DashboardECommerceOrdersSummaryModel>(data,
                    (int) OrderStatus.Voided);

            Orders.ReadyToShipLtl =
                OrderStatusSummary<DashboardECommerceOrdersSummaryModel>(data,
                    (int) OrderStatus.ReadyToShip, true);
            Orders.ReadyToShip =
                OrderStatusSummary<DashboardECommerceOrdersSummaryModel>(data,
                    (int) OrderStatus.ReadyToShip);


            Orders.ShippedLtl =
                OrderStatusSummary<DashboardECommerceOrdersSummaryModel>(data,
                    (int) OrderStatus.Released, true);
            Orders.Shipped =
                OrderStatusSummary<DashboardECommerceOrdersSummaryModel>(data,
                    (int) OrderStatus.Released);

            // Runs after Map and after every count above has been assigned on Orders.
            Orders.ActiveOrdersLtl = Orders.GetActiveOrders(true); 
            Orders.ActiveOrders = Orders.GetActiveOrders();
        }

        /// <summary>
        /// Sums one bucket of the summary rows over every date range: the canceled, ready-to-ship
        /// or shipped bucket for Voided, ReadyToShip and Released, the no-stock bucket with
        /// isNoStock, and all orders otherwise. Each bucket holds the regular count first and the
        /// LTL count second.
        /// </summary>
        private static int OrderStatusSummary<T>(IList<T> data, int? status = null, bool isLtl = false, bool isNoStock = false)
            where T : DashboardECommerceOrdersSummaryModel
        {
            if (data == null)
            {
                return 0;
            }

            // A null list gives 0 for every bucket. An empty list also gives 0, because Sum over
            // no rows is 0. Example: two rows whose Canceled pairs are (3, 1) and (2, 0) give
            // Canceled = 5 and CanceledLtl = 1.
            return data.Sum(row =>
            {
                // isNoStock is tested first, so passing a status together with isNoStock still
                // reads row.NoStock. A null status, or one not named in the switch, reads
                // row.AllOrders.
                var bucket = isNoStock
                    ? row.NoStock
                    : status switch
                    {
                        (int)OrderStatus.Voided => row.Canceled,
                        (int)OrderStatus.ReadyToShip => row.ReadyToShip,
                        (int)OrderStatus.Released => row.Shipped,
                        _ => row.AllOrders
                    };

                // A row with a null bucket contributes nothing, instead of throwing when Item1 or
                // Item2 is read.
                if (bucket == null)
                {
                    return 0;
                }

                return isLtl ? bucket.Item2 : bucket.Item1;
            });
        }

        private async Task LoadSales()
        {
            var data = await _dashboardService.LoadECommerceSalesInfo(ChannelId);
            Sales.NetSeenToday = 0;
            Sales.NetSeenYesterday = 0;
            Sales.NetSeenThisWeek = 0;
            Sales.NetSeenLastWeek = 0;
            Sales.NetSeenThisMonth = 0;
            Sales.NetSeenLastMonth = 0;
            Sales.NetSeenThisYear = 0;
            Sales.NetSeenLastYear = 0;
        }

        /// <summary>
        /// Copies each non-null list from the service result onto the ChannelPulse block.
        /// </summary>
        private async Task LoadChannelPulse()
        {
            var data = await _dashboardService.LoadECommerceChannelPulseInfo(ChannelId);

            // A null list in the result is skipped rather than assigned. The block therefore keeps
            // whatever that list held from an earlier load, and the detail commands below may show
            // that older data.
            if (data.OrdersRequiredMappingList != null)
            {
                ChannelPulse.OrdersRequiredMappingList = data.OrdersRequiredMappingList;
            }

            if (data.ListingRequiresMappingOrders != null)
            {
                ChannelPulse.ListingRequiresMappingOrders = data.ListingRequiresMappingOrders;
            }

            if (data.ListingInventoryNotSentToChannel != null)
            {
                ChannelPulse.ListingInventoryNotSentToChannel = data.ListingInventoryNotSentToChannel;
            }

            if (data.InventoryFeedFailed != null)
            {
                ChannelPulse.InventoryFeedFailed = data.InventoryFeedFailed;
            }

            if (data.LastSingleInventoryFeedSentToChannel != null)
            {
                ChannelPulse.LastSingleInventoryFeedSentToChannel = data.LastSingleInventoryFeedSentToChannel;
            }

            if (data.LastBulkInventoryFeedSentToChannel != null)
            {
                ChannelPulse.LastBulkInventoryFeedSentToChannel = data.LastBulkInventoryFeedSentToChannel;
            }

            if (data.ListingsUpdatesReceivedFromChannel != null)
            {
                ChannelPulse.ListingsUpdatesReceivedFromChannel = data.ListingsUpdatesReceivedFromChannel;
            }

            if (data.LastShipmentNotificationOrders != null)
            {
                ChannelPulse.LastShipmentNotificationOrders = data.LastShipmentNotificationOrders;
            }

            if (data.ShipmentPendingToSentToChannel != null)
            {
                ChannelPulse.ShipmentPendingToSentToChannel = data.ShipmentPendingToSentToChannel;
            }

            if (data.NeedInvoicingOrders != null)
            {
                ChannelPulse.NeedInvoicingOrders = data.NeedInvoicingOrders;
            }
            
            // Both flags come from application settings rather than from the service data, and
            // they are set on every load. The block is active for any app type other than
            // Disabled, and the string chosen on the next line depends on whether the type is
            // Full.
            ChannelPulse.IsActive = AppSettings.ECommerceChannelPulseAppType != ECommerceChannelPulseAppType.Disabled;
            ChannelPulse.ReadErrorsAndScraperChanges = AppSettings.ECommerceChannelPulseAppType == ECommerceChannelPulseAppType.Full ? "XXXTTT" : "XXX";
        }

        /// <summary>
        /// Issues two tracking queries for the channel, one per window. Both run before anything is
        /// mapped, so the block receives day and week figures together in one Map call.
        /// </summary>
        private async Task LoadShipmentTracking()
        {
            // Both windows start at UTC midnight. At 15:00 UTC, the day window begins at 00:00 of
            // the previous UTC day, about 39 hours back, and the week window begins at 00:00 seven
            // days back. TrackingInfo builds the same start points for its detail queries.
            var filterDay = new DeliveryStatusDashboardFilterModel(){ChannelId = ChannelId, DateFrom = DateTime.UtcNow.AddDays(-1).Date};
            var filterWeek = new DeliveryStatusDashboardFilterModel(){ChannelId = ChannelId, DateFrom = DateTime.UtcNow.AddDays(-7).Date};
            var dayData = await _dashboardService.LoadECommerceShipmentTrackingInfo(filterDay);
            var weekData = await _dashboardService.LoadECommerceShipmentTrackingInfo(filterWeek);
            
            // Map sets the counts without raising change notifications. Refresh announces them
            // afterwards through RaisePropertiesChanged.
            ShipmentTracking.Map(CreateShipmentTrackingInfo(dayData, weekData));
        }
 
        private DashboardECommerceShipmentTrackingInfo CreateShipmentTrackingInfo(IList<DeliveryStatusDashboardModel> dayData, IList<DeliveryStatusDashboardModel> weekData)
        {
            // Each figure is the sum of matching row counts in its window. The Delivered figures
            // add the ReturnedToSender rows and the Delivered rows together, and the ShowDelivered
            // commands filter on the same two statuses.
            return new DashboardECommerceShipmentTrackingInfo()
            {
                InfoReceivedDay = GetCountForStatus(dayData, ShipOrderItemPackageDeliveryStatus.LabelCreated),
                InTransitDay = GetCountForStatus(dayData, ShipOrderItemPackageDeliveryStatus.OnTheWay),
                DeliveredDay = GetCountForStatus(dayData, ShipOrderItemPackageDeliveryStatus.ReturnedToSender, ShipOrderItemPackageDeliveryStatus.Delivered),
                DelayedDay = 0,
                InfoReceivedWeek = GetCountForStatus(weekData, ShipOrderItemPackageDeliveryStatus.LabelCreated),
                InTransitWeek = GetCountForStatus(weekData, ShipOrderItemPackageDeliveryStatus.OnTheWay),
                DeliveredWeek = GetCountForStatus(weekData, ShipOrderItemPackageDeliveryStatus.ReturnedToSender, ShipOrderItemPackageDeliveryStatus.Delivered),
                DelayedWeek = 0,
            };
        }
        
        private int GetCountForStatus(IList<DeliveryStatusDashboardModel> data, params ShipOrderItemPackageDeliveryStatus[] statuses)
        {
            // Every row whose status is in the list is counted; if several rows match, such as
            // both a ReturnedToSender and a Delivered row, their counts are summed. No match yields 0.
            return data.Where(x => statuses.Contains( x.DeliveryStatus)).Sum(x => (int?)x.Count) ?? 0;
        }

         #region External commands

        /// <summary>
        /// Each order command comes in a pair, regular and Ltl, that differs only in the isLtl flag
        /// passed down. The bound parameter is the summary row that was clicked, and its DateRange
        /// picks the detail window.
        /// </summary>
        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenAllOrdersInfoCommand
        {
            get
            {
                return GetAsyncCommand(() => OpenAllOrdersInfoCommand, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenAllOrdersInfo(model));
            }
        }
        
        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenAllOrdersInfoCommandLtl
        {
            get
            {
                return GetAsyncCommand(() => OpenAllOrdersInfoCommandLtl, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenAllOrdersInfo(model, true));
            }
        }

        /// <summary>
        /// The command result is always true. Any failure comes from OrdersInfo as an exception,
        /// and an empty result simply opens no panel.
        /// </summary>
        private async Task<bool> OpenAllOrdersInfo(DashboardECommerceOrdersSummaryModel model, bool isLtl = false)
        {
            // Passes an empty status list, whereas each of the other order openers passes one or
            // more statuses.
            await OrdersInfo(model, new List<int>() , isLtl);
            return true;
        }

        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenShippedOrdersInfoCommand
        {
            get
            {
                return GetAsyncCommand(() => OpenShippedOrdersInfoCommand, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenShippedOrdersInfo(model));
            }
        }

        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenShippedOrdersInfoCommandLtl
        {
            get
            {
                return GetAsyncCommand(() => OpenShippedOrdersInfoCommandLtl, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenShippedOrdersInfo(model, true));
            }
        }
        
        /// <summary>
        /// The Released status is used here, matching how LoadOrders builds the Shipped totals from
        /// the same status.
        /// </summary>
        private async Task<bool> OpenShippedOrdersInfo(DashboardECommerceOrdersSummaryModel model, bool isLtl = false)
        {
            await OrdersInfo(model, new List<int>() { (int)OrderStatus.Released} , isLtl);
            return true;
        }
        
        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenReadyToShipOrdersInfoCommand
        {
            get
            {
                return GetAsyncCommand(() => OpenReadyToShipOrdersInfoCommand, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenReadyToShipOrdersInfo(model));
            }
        }
        
        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenReadyToShipOrdersInfoCommandLtl
        {
            get
            {
                return GetAsyncCommand(() => OpenReadyToShipOrdersInfoCommandLtl, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenReadyToShipOrdersInfo(model, true));
            }
        }
        
        private async Task<bool> OpenReadyToShipOrdersInfo(DashboardECommerceOrdersSummaryModel model, bool isLtl = false)
        {
            await OrdersInfo(model, new List<int>() { (int)OrderStatus.ReadyToShip} , isLtl);
            return true;
        }
        
        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenCanceledOrdersInfoCommand
        {
            get
            {
                return GetAsyncCommand(() => OpenCanceledOrdersInfoCommand, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenCanceledOrdersInfo(model));
            }
        }
        
        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenCanceledOrdersInfoCommandLtl
        {
            get
            {
                return GetAsyncCommand(() => OpenCanceledOrdersInfoCommandLtl, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenCanceledOrdersInfo(model, true));
            }
        }
        
        private async Task<bool> OpenCanceledOrdersInfo(DashboardECommerceOrdersSummaryModel model, bool isLtl = false)
        {
            await OrdersInfo(model, new List<int>() { (int)OrderStatus.Voided} , isLtl);
            return true;
        }
        
        /// <summary>
        /// The status filter for the no-stock detail query. This one instance is passed by
        /// reference to every call of OpenNoStockOrdersInfo.
        /// </summary>
        private readonly List<int> NoStockStatuses = new()
        {
            (int)OrderStatus.PendingReview, (int)OrderStatus.Rejected, (int)OrderStatus.Cancelled,
            (int)OrderStatus.Wip, (int)OrderStatus.Skipped,(int)OrderStatus.Hold,(int)OrderStatus.SkippedNoStock,
            (int)OrderStatus.RequiredMappingSkus, (int)OrderStatus.RequiredMappingShipping,
            (int)OrderStatus.RequiredMappingAccessorial, (int)OrderStatus.RequiredMappingPackaging,
            (int)OrderStatus.RequiredMappingBillOfLading,
        };

        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenNoStockOrdersInfoCommand
        {
            get
            {
                return GetAsyncCommand(() => OpenNoStockOrdersInfoCommand, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenNoStockOrdersInfo(model));
            }
        }
        
        public AsyncDelegateCommand<DashboardECommerceOrdersSummaryModel> OpenNoStockOrdersInfoCommandLtl
        {
            get
            {
                return GetAsyncCommand(() => OpenNoStockOrdersInfoCommandLtl, (DashboardECommerceOrdersSummaryModel model) => 
                    OpenNoStockOrdersInfo(model, true));
            }
        }
        
        /// <summary>
        /// Unlike the other order openers, this one sends the whole NoStockStatuses list as its
        /// filter rather than a single status.
        /// </summary>
        private async Task<bool> OpenNoStockOrdersInfo(DashboardECommerceOrdersSummaryModel model, bool isLtl = false)
        {
            await OrdersInfo(model, NoStockStatuses , isLtl);
            return true;
        }

        //In this moment this function are used for commands: OpenAllOrdersInfo, OpenShippedOrdersInfo, OpenReadyToShipOrdersInfo, OpenCanceledOrdersInfo, OpenNoStockOrdersInfo
        private async Task OrdersInfo(DashboardECommerceOrdersSummaryModel model, List<int> statusFilter, bool isLtl = false)
        {
            // The window ends now, and its start depends on the row's DateRange label: UTC
            // midnight today for "Today", one or two days back for the two yesterday labels. For
            // any other label, the start stays at the current time.
            var from = DateTime.UtcNow;
            if (model.DateRange == "Today")
            {
                from = from.Date;
            }

            if (model.DateRange == "Yesterday")
            {
                from = from.AddDays(-1).Date;
            }
            
            if (model.DateRange == "Day before yesterday")
            {
                from = from.AddDays(-2).Date;
            }
            
            // The ">120" row never opens details. The method returns before any service call is
            // made.
            if (model.DateRange == ">120")
            {
                return;
            }
            
            // The isLtl flag and the status list go to the service unchanged. DateTo is read again
            // here, so it falls slightly after the from value computed above.
            var data = await _dashboardService.LoadECommerceOrdersDetails(new DashboardOrdersDetailsFilter()
            {
                ChannelId = ChannelId,
                DateFrom = from,
                DateTo = DateTime.UtcNow,
                IsLtl = isLtl,
                Status = statusFilter
            });

            // A null or empty result returns quietly, so no empty panel is opened.
            if (data == null || !data.Any())
            {
                return;
            }
            // Requires ParentViewModel to be set and alive at this point. Otherwise this call has
            // no target.
            ParentViewModel.ShowOrderDetailedPanel(data);
        }
        
        /// <summary>
        /// Each channel-pulse command takes the ChannelPulse block as its parameter and opens one
        /// of its stored lists. No service call is made, so the panel shows the lists from the last
        /// LoadChannelPulse.
        /// </summary>
        public DelegateCommand ShowOrdersRequiredMappingDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowOrdersRequiredMappingDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowOrdersRequiredMappingDetailedPanel(param));
            }
        }

        /// <summary>
        /// A null or empty list opens nothing. The same guard is repeated in each channel-pulse
        /// handler below.
        /// </summary>
        private void ShowOrdersRequiredMappingDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.OrdersRequiredMappingList == null || !param.OrdersRequiredMappingList.Any())
            {
                return;
            }
            ParentViewModel.ShowChannelPulseDetailedPanel(param.OrdersRequiredMappingList);
        }

        public DelegateCommand ShowListingRequiresMappingDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowListingRequiresMappingDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowListingRequiresMappingDetailedPanel(param));
            }
        }

        private void ShowListingRequiresMappingDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.ListingRequiresMappingOrders == null || !param.ListingRequiresMappingOrders.Any())
            {
                return;
            }
            ParentViewModel.ShowChannelPulseDetailedPanel(param.ListingRequiresMappingOrders);
        }
        
        public DelegateCommand ShowInventoryNotSentMappingDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowInventoryNotSentMappingDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowInventoryNotSentMappingDetailedPanel(param));
            }
        }

        private void ShowInventoryNotSentMappingDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.ListingInventoryNotSentToChannel == null || !param.ListingInventoryNotSentToChannel.Any())
            {
                return;
            }
            ParentViewModel.ShowChannelPulseDetailedPanel(param.ListingInventoryNotSentToChannel);
        }
        
        public DelegateCommand ShowInventoryFeedFailedMappingDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowInventoryFeedFailedMappingDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowInventoryFeedFailedMappingDetailedPanel(param));
            }
        }

        private void ShowInventoryFeedFailedMappingDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.InventoryFeedFailed == null || !param.InventoryFeedFailed.Any())
            {
                return;
            }
            ParentViewModel.ShowChannelPulseDetailedPanel(param.InventoryFeedFailed);
        }
        
        public DelegateCommand ShowLastSingleInventoryMappingDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowLastSingleInventoryMappingDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowLastSingleInventoryMappingDetailedPanel(param));
            }
        }

        private void ShowLastSingleInventoryMappingDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.LastSingleInventoryFeedSentToChannel == null || !param.LastSingleInventoryFeedSentToChannel.Any())
            {
                return;
            }
            ParentViewModel.ShowChannelPulseDetailedPanel(param.LastSingleInventoryFeedSentToChannel);
        }
        
        public DelegateCommand ShowLastBulkInventoryMappingDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowLastBulkInventoryMappingDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowLastBulkInventoryMappingDetailedPanel(param));
            }
        }

        private void ShowLastBulkInventoryMappingDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.LastBulkInventoryFeedSentToChannel == null || !param.LastBulkInventoryFeedSentToChannel.Any())
            {
                return;
            }
            ParentViewModel.ShowChannelPulseDetailedPanel(param.LastBulkInventoryFeedSentToChannel);
        }
        
        public DelegateCommand ShowListingsUpdatesMappingDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowListingsUpdatesMappingDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowListingsUpdatesMappingDetailedPanel(param));
            }
        }

        private void ShowListingsUpdatesMappingDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.ListingsUpdatesReceivedFromChannel == null || !param.ListingsUpdatesReceivedFromChannel.Any())
            {
                return;
            }
            ParentViewModel.ShowChannelPulseDetailedPanel(param.ListingsUpdatesReceivedFromChannel);
        }

        public DelegateCommand ShowShipmentNotificationDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowShipmentNotificationDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowShipmentNotificationDetailedPanel(param));
            }
        }

        private void ShowShipmentNotificationDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.LastShipmentNotificationOrders == null || !param.LastShipmentNotificationOrders.Any())
            {
                return;
            }
            ParentViewModel.ShowChannelPulseDetailedPanel(param.LastShipmentNotificationOrders);
        }

        public DelegateCommand ShowShipmentPendingToSentToChannelDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowShipmentPendingToSentToChannelDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowShipmentPendingToSentToChannelDetailedPanel(param));
            }
        }

        /// <summary>
        /// Before showing the list, this handler sets AllowRePushInfo on every item.
        /// </summary>
        private void ShowShipmentPendingToSentToChannelDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.ShipmentPendingToSentToChannel == null || !param.ShipmentPendingToSentToChannel.Any())
            {
                return;
            }

            // The flag is written onto the items of the list that ChannelPulse holds. It therefore
            // stays set on those items until the next load replaces the list.
            param.ShipmentPendingToSentToChannel.ForEach(ship => ship.AllowRePushInfo = true);
            
            ParentViewModel.ShowChannelPulseDetailedPanel(param.ShipmentPendingToSentToChannel);
        }

        public DelegateCommand ShowNeedInvoicingOrdersDetailedPanelCommand
        {
            get
            {
                return GetCommand(() => ShowNeedInvoicingOrdersDetailedPanelCommand,
                    (DashboardECommerceChannelPulseBlockViewModel param) => ShowNeedInvoicingOrdersDetailedPanel(param));
            }
        }

        private void ShowNeedInvoicingOrdersDetailedPanel(DashboardECommerceChannelPulseBlockViewModel param)
        {
            if (param.NeedInvoicingOrders == null || !param.NeedInvoicingOrders.Any())
            {
                return;
            }
            
            // Like the pending-shipments handler, this marks every item with AllowRePushInfo
            // before the list reaches the parent panel.
            param.NeedInvoicingOrders.ForEach(Invoice => Invoice.AllowRePushInfo = true);
            ParentViewModel.ShowChannelPulseDetailedPanel(param.NeedInvoicingOrders);
        }
        #endregion

        #region Shipment Tracking Filters Commands

        /// <summary>
        /// The tracking commands come in day and week pairs for each status group. The isWeek flag
        /// chooses the window in TrackingInfo, and the status list matches the one that
        /// CreateShipmentTrackingInfo used for the shown count.
        /// </summary>
        public AsyncDelegateCommand<decimal> ShowInfoReceivedDayCommand
        {
            get
            {
                return GetAsyncCommand(() => ShowInfoReceivedDayCommand, (decimal model) => 
                    OpenShipmentTrackingInfo(model, false, ShipOrderItemPackageDeliveryStatus.LabelCreated));
            }
        }
        
        public AsyncDelegateCommand<decimal> ShowInfoReceivedWeekCommand
        {
            get
            {
                return GetAsyncCommand(() => ShowInfoReceivedWeekCommand, (decimal model) => 
                    OpenShipmentTrackingInfo(model, true, ShipOrderItemPackageDeliveryStatus.LabelCreated));
            }
        }

        public AsyncDelegateCommand<decimal> ShowInTransitDayCommand
        {
            get
            {
                return GetAsyncCommand(() => ShowInTransitDayCommand, (decimal model) => 
                    OpenShipmentTrackingInfo(model, false, ShipOrderItemPackageDeliveryStatus.OnTheWay));
            }
        }
        
        public AsyncDelegateCommand<decimal> ShowInTransitWeekCommand
        {
            get
            {
                return GetAsyncCommand(() => ShowInTransitWeekCommand, (decimal model) => 
                    OpenShipmentTrackingInfo(model, true, ShipOrderItemPackageDeliveryStatus.OnTheWay));
            }
        }
        
        public AsyncDelegateCommand<decimal> ShowDeliveredDayCommand
        {
            get
            {
                return GetAsyncCommand(() => ShowDeliveredDayCommand, (decimal model) => 
                    OpenShipmentTrackingInfo(model, false, ShipOrderItemPackageDeliveryStatus.ReturnedToSender, ShipOrderItemPackageDeliveryStatus.Delivered ));
            }
        }
        
        public AsyncDelegateCommand<decimal> ShowDeliveredWeekCommand
        {
            get
            {
                return GetAsyncCommand(() => ShowDeliveredWeekCommand, (decimal model) => 
                    OpenShipmentTrackingInfo(model, true, ShipOrderItemPackageDeliveryStatus.ReturnedToSender, ShipOrderItemPackageDeliveryStatus.Delivered));
            }
        }
        
        /// <summary>
        /// Converts the enum statuses to ints for the filter and always reports true. An empty
        /// result ends in TrackingInfo without opening a panel.
        /// </summary>
        private async Task<bool> OpenShipmentTrackingInfo(decimal model, bool isWeek, params ShipOrderItemPackageDeliveryStatus[] statuses)
        {
            // Cast<int> turns each ShipOrderItemPackageDeliveryStatus into its underlying int
            // value, which the Status filter expects.
            await TrackingInfo(model, statuses?.Cast<int>().ToList(), isWeek);
            return true;
        }
         
        /// <summary>
        /// Queries delivery details for the chosen window and statuses, then opens them in the
        /// parent's channel-pulse panel, the same panel the channel-pulse commands use.
        /// </summary>
        private async Task TrackingInfo(decimal model, List<int> statusFilter, bool isWeek)
        {
            // These start points repeat those in LoadShipmentTracking: UTC midnight one day back
            // for the day window, seven days back for the week window. The details therefore cover
            // the same start as the counts shown.
            var from = DateTime.UtcNow;
            if (!isWeek)
            {
                from = from.AddDays(-1).Date;
            }
            else
            {
                from = from.AddDays(-7).Date;
            }
             
             // Unlike OrdersInfo, this filter sets no IsLtl value. The window runs up to the
             // current UTC time.
             var data = await _dashboardService.LoadECommerceShipmentTrackingInfoDetails(new DashboardOrdersDetailsFilter()
             {
                 ChannelId = ChannelId,
                 DateFrom = from,
                 DateTo = DateTime.UtcNow,
                 Status = statusFilter
             });

            // A null or empty detail list returns without touching ParentViewModel.
            if (data == null || !data.Any())
             {
                 return;
             }
             ParentViewModel.ShowChannelPulseDetailedPanel(data);
         }

         #endregion
    }
}
