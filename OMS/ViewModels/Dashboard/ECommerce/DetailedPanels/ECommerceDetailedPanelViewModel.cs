using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.Core.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dashboard.ECommerce;
using OMS.Remote.Services;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dashboard.ECommerce.DetailedPanels
{
    /// <summary>
    /// Defines the <see cref="ECommerceDetailedPanelViewModel" />
    /// </summary>
    public partial class ECommerceDetailedPanelViewModel : DetailedPanelViewModel
    {
        #region Data

        /// <summary>
        /// The services are only read after construction. The two re-push commands are bound to
        /// methods declared outside this file, in the partial class.
        /// </summary>
        private readonly DashboardService _dashboardService;
        private readonly ShipOrderService _shipOrderService;
        private readonly InvoiceService _invoiceService;
        private readonly MessageDialog _messageDialog;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ECommerceDetailedPanelViewModel"/> class.
        /// </summary>
        /// <param name="validationManager">The validationManager<see cref="IValidationManager"/></param>
        /// <param name="viewParams">The viewParams<see cref="ViewParams"/></param>
        /// <param name="navigationManager">The navigationManager<see cref="NavigationManager"/></param>
        /// <param name="messenger">The messenger<see cref="Messenger"/></param>
        /// <param name="transactionNavigationHelper">The transactionNavigationHelper<see cref="ITransactionNavigationHelper"/></param>
        /// <param name="webPortalNavigationHelper">The webPortalNavigationHelper<see cref="WebPortalNavigationHelper"/></param>
        public ECommerceDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper,
            DashboardService dashboardService,
            WebPortalNavigationHelper webPortalNavigationHelper,
            ShipOrderService shipOrderService,
            MessageDialog messageDialog,
            InvoiceService invoiceService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _dashboardService = dashboardService;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _shipOrderService = shipOrderService;
            _messageDialog = messageDialog;
            _invoiceService = invoiceService;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Items.
        /// </summary>
        public ObservableRangeCollection<DashboardECommerceChannelPulseExceptionDetail> Items { get; set; }

        /// <summary>
        /// Gets or sets the ShipOrders.
        /// </summary>
        public ObservableRangeCollection<DashboardECommerceShipOrderDetailModel> ShipOrders { get; set; }

        /// <summary>
        /// Gets or sets the Invoices.
        /// </summary>
        public ObservableRangeCollection<DashboardECommerceInvoiceDetailModel> Invoices { get; set; }

        /// <summary>
        /// Gets or sets the Listings.
        /// </summary>
        public ObservableRangeCollection<DashboardECommerceListingDetailModel> Listings { get; set; }

        /// <summary>
        /// Gets or sets the ShipmentTrackingInfoDetails.
        /// </summary>
        public ObservableRangeCollection<DashboardECommerceShipmentTrackingInfoDetails> ShipmentTrackingInfoDetails { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMappingExceptionData.
        /// </summary>
        public bool IsMappingExceptionData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsShippingData.
        /// </summary>
        public bool IsShippingData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsInvoiceData.
        /// </summary>
        public bool IsInvoiceData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsListingData.
        /// </summary>
        public bool IsListingData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsTrackingInfoData.
        /// </summary>
        public bool IsTrackingInfoData { get; set; }

        /// <summary>
        /// Gets or sets a value - if push for shipment shipping info possible.
        /// </summary>
        public bool AllowRePushTrackingInfo { get; set; }

        /// <summary>
        /// Gets or sets a value - if push for invoice info possible.
        /// </summary>
        public bool AllowRePushInvoiceInfo { get; set; }
        #endregion

        #region Method

        /// <summary>
        /// The InitData
        /// </summary>
        /// <param name="param">The param<see cref="object"/></param>
        protected override async Task InitData(object param)
        {
            // The payload type selects the panel mode. A pulse list fills the shipping, invoice,
            // listing and mapping lists. A tracking list fills only the tracking list. Any other
            // type, or null, loads nothing, but the change notice below still runs.
            if (param is IList<DashboardECommerceChannelPulseInfoItem> pulseInfo)
            {
                await HandlePulseInfo(pulseInfo);
            }

            if (param is IList<DashboardECommerceShipmentTrackingInfoDetails> trackingInfoDetails)
            {
                HandleTrackingInfo(trackingInfoDetails);
            }
            // Every list and flag is a plain auto property, so this one notice is what makes the
            // view pick up the new values. It must stay after all the loads have finished.
            RaisePropertiesChanged();
        }

        /// <summary>
        /// The HandlePulseInfo
        /// </summary>
        /// <param name="pulseInfo">The pulseInfo<see cref="IList{DashboardECommerceChannelPulseInfoItem}"/></param>
        private async Task HandlePulseInfo(IList<DashboardECommerceChannelPulseInfoItem> pulseInfo)
        {
            // The checks are independent, so one pulse list can switch on several sections at
            // once. Each loader receives the whole list, not just the entries of its own type.
            if (pulseInfo.Any(x => x.BusinessObjectType == BusinessObjectType.ShipOrder
                || x.BusinessObjectType == BusinessObjectType.ShipOrderItem))
            {
                // The loaders are awaited one after another, so an exception in one stops the
                // loaders that follow it.
                await LoadShippingData(pulseInfo);
            }

            if (pulseInfo.Any(x => x.BusinessObjectType == BusinessObjectType.Invoice))
            {
                await LoadInvoiceData(pulseInfo);
            }
            
            if (pulseInfo.Any(x => x.BusinessObjectType == BusinessObjectType.ChannelListing))
            {
                await LoadListingData(pulseInfo);
            }

            // Entries of type NONE are the mapping problems. They are parsed locally from
            // RelatedOrders and need no service call.
            if (pulseInfo.Any(x => x.BusinessObjectType == BusinessObjectType.None))
            {
                LoadMappingExceptionData(pulseInfo);
            }
        }

        /// <summary>
        /// The LoadShippingData
        /// </summary>
        /// <param name="pulseInfo">The pulseInfo<see cref="IList{DashboardECommerceChannelPulseInfoItem}"/></param>
        /// <returns>The <see cref="Task"/></returns>
        private async Task LoadShippingData(IList<DashboardECommerceChannelPulseInfoItem> pulseInfo)
        {
            IsShippingData = true;
            // A new collection is created before the service call, so the view never binds to a
            // list from an earlier load.
            ShipOrders = new ObservableRangeCollection<DashboardECommerceShipOrderDetailModel>();
            // Every Id in the pulse list is sent, including the Ids of invoice or listing entries
            // when the list is mixed.
            var data = await _dashboardService.LoadECommerceShipmentDetails(pulseInfo
                .Select(x => x.Id)
                .ToArray());
            ShipOrders.AddRange(data);
            // One entry with AllowRePushInfo is enough to turn re-push on for the whole shipping
            // list. The flag is never set back to false here, only in ClearDataInternal.
            if (pulseInfo.Any(x => x.AllowRePushInfo))
            {
                AllowRePushTrackingInfo = true;
            }
        }

        /// <summary>
        /// The LoadInvoiceData
        /// </summary>
        /// <param name="pulseInfo">The pulseInfo<see cref="IList{DashboardECommerceChannelPulseInfoItem}"/></param>
        /// <returns>The <see cref="Task"/></returns>
        private async Task LoadInvoiceData(IList<DashboardECommerceChannelPulseInfoItem> pulseInfo)
        {
            IsInvoiceData = true;
            // A new collection is created before the service call, so the view never binds to a
            // list from an earlier load.
            Invoices = new ObservableRangeCollection<DashboardECommerceInvoiceDetailModel>();
            // Every Id in the pulse list is sent, including the Ids of shipping or listing entries
            // when the list is mixed.
            var data = await _dashboardService.LoadECommerceInvoiceDetails(pulseInfo
                .Select(x => x.Id)
                .ToArray());
            Invoices.AddRange(data);
            // One entry with AllowRePushInfo is enough to turn invoice re-push on. The flag is
            // reset only in ClearDataInternal.
            if (pulseInfo.Any(x => x.AllowRePushInfo))
            {
                AllowRePushInvoiceInfo = true;
            }
        }

        /// <summary>
        /// The LoadListingData
        /// </summary>
        /// <param name="pulseInfo">The pulseInfo<see cref="IList{DashboardECommerceChannelPulseInfoItem}"/></param>
        /// <returns>The <see cref="Task"/></returns>
        private async Task LoadListingData(IList<DashboardECommerceChannelPulseInfoItem> pulseInfo)
        {
            IsListingData = true;
            Listings = new ObservableRangeCollection<DashboardECommerceListingDetailModel>();
            // Every Id in the pulse list is sent. No re-push flag exists for listings.
            var data = await _dashboardService.LoadECommerceListingsDetails(pulseInfo
                .Select(x => x.Id)
                .ToArray());
            Listings.AddRange(data);
        }

        /// <summary>
        /// The LoadMappingExceptionData
        /// </summary>
        /// <param name="pulseInfo">The pulseInfo<see cref="IList{DashboardECommerceChannelPulseInfoItem}"/></param>
        private void LoadMappingExceptionData(IList<DashboardECommerceChannelPulseInfoItem> pulseInfo)
        {
            IsMappingExceptionData = true;
            Items = new ObservableRangeCollection<DashboardECommerceChannelPulseExceptionDetail>();

            // If no entry has RelatedOrders, Items stays empty but not null, and
            // IsMappingExceptionData is still true.
            if (pulseInfo.Any(x => !string.IsNullOrEmpty(x.RelatedOrders)))
            {
                // Every entry with a non-empty RelatedOrders is deserialized, not only the ones of
                // type NONE. Entries with a null or empty RelatedOrders are skipped. Malformed
                // JSON throws here.
                Items.AddRange(pulseInfo
                    .Where(x => !string.IsNullOrEmpty(x.RelatedOrders))
                    .SelectMany(x => JsonConvert.DeserializeObject<List<DashboardECommerceChannelPulseExceptionDetail>>(x.RelatedOrders)
                        .Select(item =>
                        {
                            // Each parsed detail takes the Id and Name of the pulse entry it came
                            // from. For example, an entry with Id 7 whose JSON holds two details
                            // gives two rows that both carry Id 7.
                            item.Id = x.Id;
                            item.Name = x.Name;
                            return item;
                        }))
                    .ToList());
            }
        }

        /// <summary>
        /// The HandleTrackingInfo
        /// </summary>
        /// <param name="trackingInfoDetails">The trackingInfoDetails<see cref="IList{DashboardECommerceShipmentTrackingInfoDetails}"/></param>
        private void HandleTrackingInfo(IList<DashboardECommerceShipmentTrackingInfoDetails> trackingInfoDetails)
        {
            IsTrackingInfoData = true;
            // A new collection is created each time, so tracking rows from earlier loads never mix
            // with new ones.
            ShipmentTrackingInfoDetails = new ObservableRangeCollection<DashboardECommerceShipmentTrackingInfoDetails>();
            ShipmentTrackingInfoDetails.AddRange(trackingInfoDetails);
        }

        /// <summary>
        /// The ClearDataInternal
        /// </summary>
        protected override void ClearDataInternal()
        {
            // Every list and flag is reset so that the next InitData starts from an empty state.
            // Any new list or flag added to this class must also be reset here, or it will carry
            // over into the next load.
            Items = null;
            ShipOrders = null;
            Invoices = null;
            ShipmentTrackingInfoDetails = null;
            Listings = null;
            IsShippingData = false;
            IsInvoiceData = false;
            IsListingData = false;
            IsMappingExceptionData = false;
            IsTrackingInfoData = false;
            AllowRePushTrackingInfo = false;
            AllowRePushInvoiceInfo = false;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Command OpenShipOrderEditCommand.
        /// </summary>
        public DelegateCommand OpenShipOrderEditCommand => GetCommand<DelegateCommand, BaseDto>(() => OpenShipOrderEditCommand, OpenShipOrderEdit, null);

        /// <summary>
        /// Command OpenShipOrderEdit.
        /// </summary>
        /// <param name="param">The param<see cref="BaseDto"/></param>
        private void OpenShipOrderEdit(BaseDto param)
        {
            try
            {
                // The wait indicator is always turned off in the finally block, even when
                // navigation throws. A null param throws inside the try block, so the indicator
                // still clears.
                Wait();
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, param.Id);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Command OpenInvoiceEditCommand.
        /// </summary>
        public DelegateCommand OpenInvoiceEditCommand => GetCommand<DelegateCommand, BaseDto>(() => OpenInvoiceEditCommand, OpenInvoiceEdit, null);

        /// <summary>
        /// Command OpenInvoiceEdit.
        /// </summary>
        /// <param name="param">The param<see cref="BaseDto"/></param>
        private void OpenInvoiceEdit(BaseDto param)
        {
            try
            {
                // The wait indicator is always turned off in the finally block, even when
                // navigation throws.
                Wait();
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, param.Id);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Command OpenListingDetailsCommand.
        /// </summary>
        public DelegateCommand OpenListingDetailsCommand => GetCommand<DelegateCommand, DashboardECommerceListingDetailModel>(() => OpenListingDetailsCommand, OpenListingDetails, null);

        /// <summary>
        /// Command OpenListingDetails.
        /// </summary>
        /// <param name="param">The param<see cref="DashboardECommerceListingDetailModel"/></param>
        private void OpenListingDetails(DashboardECommerceListingDetailModel param)
        {
            try
            {
                // The listing page is found by channel and SKU rather than by Id. The wait
                // indicator is cleared in the finally block whatever happens.
                Wait();
                _webPortalNavigationHelper.NavigateToListingPage(param.ChannelId, param.SKU);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Command RePushTrackingInfoCommand.
        /// </summary>
        public AsyncDelegateCommand<BaseDto> RePushTrackingInfoCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDto>, BaseDto>(() => RePushTrackingInfoCommand, RePushTrackingInfo, null);

        /// <summary>
        /// Command RePushInvoiceInfoCommand.
        /// </summary>
        public AsyncDelegateCommand<BaseDto> RePushInvoiceInfoCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDto>, BaseDto>(() => RePushInvoiceInfoCommand, RePushInvoiceInfo, null);

        /// <summary>
        /// Sends the tracking info of the shipment in the row to its channel again.
        /// </summary>
        private async Task<bool> RePushTrackingInfo(BaseDto param)
        {
            try
            {
                Wait();
                return await _shipOrderService.ReSyncToECommerce(new List<long> { param.Id.Value });
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Sends the invoice in the row to its channel again.
        /// </summary>
        private async Task<bool> RePushInvoiceInfo(BaseDto param)
        {
            try
            {
                Wait();
                return await _invoiceService.PushToEcommerce(param.Id.Value);
            }
            finally
            {
                Wait(false);
            }
        }
        #endregion
    }
}
