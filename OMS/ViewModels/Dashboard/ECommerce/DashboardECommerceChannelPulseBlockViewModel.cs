/*
 * Holds the e-commerce dashboard's channel-pulse block: ten pairs of a time text and a list of
 * info items, plus one derived exception total. Map fills every pair from a
 * DashboardECommerceChannelPulseInfo in one pass and computes the total from the orders-to-map
 * list. The getters then return those fields as they stand. The list properties also have setters
 * that write the same fields, so whatever is assigned through them lasts only until the next Map.
 * IsActive and ReadErrorsAndScraperChanges are plain auto-properties that Map never writes.
 */
using OMS.Models.Shared.Dashboard.ECommerce;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.Dashboard.ECommerce
{

    public partial class DashboardECommerceChannelPulseBlockViewModel : BaseViewModel
    {
        /// <summary>
        /// Every field is set only in Map. Before the first Map, the texts and lists are null and
        /// the count is 0.
        /// </summary>
        private string _ordersRequiredMappingTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _ordersRequiredMappingList;

        private string _listingRequiresMappingTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _listingRequiresMappingOrders;

        private string _inventoryFeedFailedSentTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _InventoryFeedFailed;

        private string _lastShipmentNotificationTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _lastShipmentNotificationOrders;

        private string _listingInventoryNotSentToChannelTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _listingInventoryNotSentToChannel;

        private string _lastSingleInventoryFeedSentToChannelTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _lastSingleInventoryFeedSentToChannel;

        private string _lastBulkInventoryFeedSentToChannelTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _lastBulkInventoryFeedSentToChannel;

        private string _listingsUpdatesReceivedFromChannelTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _listingsUpdatesReceivedFromChannel;

        private string _shipmentPendingToSentToChannelTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _shipmentPendingToSentToChannel;

        private string _needInvoicingOrdersTime;
        private IList<DashboardECommerceChannelPulseInfoItem> _needInvoicingOrders;

        private int _ordersRequiredMappingListCount;



        /// <summary>
        /// The constructor only forwards the navigation manager, messenger and view params to
        /// BaseViewModel and keeps none of them itself.
        /// </summary>
        public DashboardECommerceChannelPulseBlockViewModel(NavigationManager navigationManager, Messenger messenger, MireDex.Client.Utils.ViewParams viewParams)
               : base(navigationManager, messenger, viewParams)
        {
        }

        #region Properties

        /// <summary>
        /// Like every Time property here, this has no setter, so the text can change only through
        /// Map and cannot be assigned from outside.
        /// </summary>
        public string OrdersRequiredMappingTime
        {
            get { return _ordersRequiredMappingTime; }
        }

        /// <summary>
        /// This returns the model's own list reference, not a copy, so later changes to the model
        /// list show here too.
        /// </summary>
        public IList<DashboardECommerceChannelPulseInfoItem> OrdersRequiredMappingList
        {
            get { return _ordersRequiredMappingList; }
            // Assigning a list here does not recompute OrdersRequiredMappingListCount, which keeps
            // the total from the last Map until Map runs again.
            set { _ordersRequiredMappingList = value; }
        }

        public string ListingRequiresMappingTime
        {
            get { return _listingRequiresMappingTime; }
        }

        /// <summary>
        /// This and the other list setters below write straight to their fields without any change
        /// notification, so a value set here is replaced on the next Map.
        /// </summary>
        public IList<DashboardECommerceChannelPulseInfoItem> ListingRequiresMappingOrders
        {
            get { return _listingRequiresMappingOrders; }
            set { _listingRequiresMappingOrders = value; }
        }

        public string InventoryFeedFailedSentTime
        {
            get { return _inventoryFeedFailedSentTime; }
        }

        public IList<DashboardECommerceChannelPulseInfoItem> InventoryFeedFailed
        {
            get { return _InventoryFeedFailed; }
            set { _InventoryFeedFailed = value; }
        }

        public string LastShipmentNotificationTime
        {
            get { return _lastShipmentNotificationTime; }
        }

        public IList<DashboardECommerceChannelPulseInfoItem> LastShipmentNotificationOrders
        {
            get { return _lastShipmentNotificationOrders; }
            set { _lastShipmentNotificationOrders = value; }
        }

        public string ListingInventoryNotSentToChannelTime
        {
            get { return _listingInventoryNotSentToChannelTime; }
        }

        public IList<DashboardECommerceChannelPulseInfoItem> ListingInventoryNotSentToChannel
        {
            get { return _listingInventoryNotSentToChannel; }
            set { _listingInventoryNotSentToChannel = value; }
        }

        public string LastSingleInventoryFeedSentToChannelTime
        {
            get { return _lastSingleInventoryFeedSentToChannelTime; }
        }

        public IList<DashboardECommerceChannelPulseInfoItem> LastSingleInventoryFeedSentToChannel
        {
            get { return _lastSingleInventoryFeedSentToChannel; }
            set { _lastSingleInventoryFeedSentToChannel = value; }
        }

        public string LastBulkInventoryFeedSentToChannelTime
        {
            get { return _lastBulkInventoryFeedSentToChannelTime; }
        }

        public IList<DashboardECommerceChannelPulseInfoItem> LastBulkInventoryFeedSentToChannel
        {
            get { return _lastBulkInventoryFeedSentToChannel; }
            set { _lastBulkInventoryFeedSentToChannel = value; }
        }

        public string ListingsUpdatesReceivedFromChannelTime
        {
            get { return _listingsUpdatesReceivedFromChannelTime; }
        }

        public IList<DashboardECommerceChannelPulseInfoItem> ListingsUpdatesReceivedFromChannel
        {
            get { return _listingsUpdatesReceivedFromChannel; }
            set { _listingsUpdatesReceivedFromChannel = value; }
        }
        /// <summary>
        /// This is the total ExceptionCount across the orders-to-map entries, not the number of
        /// entries. For example, entries with 2, 0 and 5 give 7.
        /// </summary>
        public int OrdersRequiredMappingListCount
        {
            get { return _ordersRequiredMappingListCount; }
        }
        public string ShipmentPendingToSentToChannelTime
        {
            get { return _shipmentPendingToSentToChannelTime; }
        }

        public IList<DashboardECommerceChannelPulseInfoItem> ShipmentPendingToSentToChannel
        {
            get { return _shipmentPendingToSentToChannel; }
            set { _shipmentPendingToSentToChannel = value; }
        }

        public string NeedInvoicingOrdersTime
        {
            get { return _needInvoicingOrdersTime; }
        }

        public IList<DashboardECommerceChannelPulseInfoItem> NeedInvoicingOrders
        {
            get { return _needInvoicingOrders; }
            set { _needInvoicingOrders = value; }
        }

        /// <summary>
        /// Whether the channel pulse is shown, from the app setting.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Like IsActive, this is never written by Map, so its value survives every Map call and
        /// changes only when a caller assigns it.
        /// </summary>
        public string ReadErrorsAndScraperChanges { get; set; }


        #endregion

        /// <summary>
        /// Copies each time and list from the service model. The properties are read-only and have
        /// no setters that raise change notifications, so bindings pick up new values only through
        /// whatever refresh the base class performs.
        /// </summary>
        public void Map(DashboardECommerceChannelPulseInfo model)
        {
            // Model is read here without a null check, so a null model throws
            // NullReferenceException on this first access, before any field has been changed.
            _ordersRequiredMappingTime = model.OrdersRequiredMappingTime;
            // The count below reads the model's list rather than this field, but both hold the
            // same reference, so the total always matches the stored list once Map returns.
            _ordersRequiredMappingList = model.OrdersRequiredMappingList;
            // A null list gives 0 instead of throwing. The sum is int, so it overflows if the
            // exception counts add up past int.MaxValue.
            _ordersRequiredMappingListCount = model.OrdersRequiredMappingList?.Sum(item => item.ExceptionCount) ?? 0;

            // The remaining nine pairs are copied with no derivation or checks, so a null time or
            // list from the model passes straight through to its getter.
            _listingRequiresMappingTime = model.ListingRequiresMappingTime;
            _listingRequiresMappingOrders = model.ListingRequiresMappingOrders;

            _inventoryFeedFailedSentTime = model.InventoryFeedFailedSentTime;
            // The field is spelled with a capital letter but still backs the InventoryFeedFailed
            // property.
            _InventoryFeedFailed = model.InventoryFeedFailed;

            _lastShipmentNotificationTime = model.LastShipmentNotificationTime;
            _lastShipmentNotificationOrders = model.LastShipmentNotificationOrders;

            _listingInventoryNotSentToChannelTime = model.ListingInventoryNotSentToChannelTime;
            _listingInventoryNotSentToChannel = model.ListingInventoryNotSentToChannel;

            _lastSingleInventoryFeedSentToChannelTime = model.LastSingleInventoryFeedSentToChannelTime;
            _lastSingleInventoryFeedSentToChannel = model.LastSingleInventoryFeedSentToChannel;

            _lastBulkInventoryFeedSentToChannelTime = model.LastBulkInventoryFeedSentToChannelTime;
            _lastBulkInventoryFeedSentToChannel = model.LastBulkInventoryFeedSentToChannel;

            _listingsUpdatesReceivedFromChannelTime = model.ListingsUpdatesReceivedFromChannelTime;
            _listingsUpdatesReceivedFromChannel = model.ListingsUpdatesReceivedFromChannel;

            _shipmentPendingToSentToChannelTime = model.ShipmentPendingToSentToChannelTime;
            _shipmentPendingToSentToChannel = model.ShipmentPendingToSentToChannel;

            _needInvoicingOrdersTime = model.NeedInvoicingOrdersTime;
            // Every field is overwritten on each call, even with nulls from the model, so nothing
            // from an earlier Map survives apart from the two auto-properties.
            _needInvoicingOrders = model.NeedInvoicingOrders;
        }
    }
}
