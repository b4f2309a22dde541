/*
 * Point-of-sale order search criteria that Copy turns into a SaleOrderFilter. The three lists
 * start out empty rather than null, and UserId is excluded from JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter
{
    public class PointOfSaleFilter : BaseFilter
    {
        public string OrderNumber { get; set; }
        public string Barcode { get; set; }
        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public DateTime? OrderDateFrom { get; set; }
        public DateTime? OrderDateTo { get; set; }
        public DateTime? ShippingOrderDateFrom { get; set; }
        public DateTime? ShippingOrderDateTo { get; set; }
        /// <summary>
        /// These are initialized to empty lists, so a freshly built filter holds no null collection
        /// here until a caller assigns one.
        /// </summary>
        public IList<SaleOrderBucket> Buckets { get; set; } = new List<SaleOrderBucket>();
        public IList<SaleOrderStatus> Statuses { get; set; } = new List<SaleOrderStatus>();
        public long? LinkedSaleOrderId { get; set; }
        /// <summary>
        /// Newtonsoft ignores this property, so the user id has to be set in code; Copy passes it
        /// on to the new filter.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }
        public long? CreatedBy { get; set; }
        public bool LoadOrderAddresses { get; set; }
        public string CreditCard { get; set; }
        public string CustomerPO { get; set; }
        public IList<long> LabelIds { get; set; } = new List<long>();
        public bool DontLoadAdditionalInfo { get; set; }
        public bool ViewAll { get; set; }
        
        public string ShipTo { get; set; }

        /// <summary>
        /// Delivery 
        /// A order can be Delivery and Customer Pickup at the same time
        /// </summary>
        public bool ShowOnlyDeliveryOrders { get; set; }

        /// <summary>
        /// Customer Pickup or Pickup at store
        /// </summary>
        public bool ShowOnlyPickupOrders { get; set; }
        public bool ShowNotSendEmail { get; set; }
        public bool ShowNotSendSms { get; set; }
        public bool ShowPartiallyReadyToShip { get; set; }

        /// <summary>
        /// Builds a new SaleOrderFilter from the criteria the two filters share. Buckets, Statuses
        /// and LabelIds are assigned by reference, so a later change to one of those lists shows in
        /// both filters. ShippingOrderDateFrom, ShippingOrderDateTo, ShipTo and
        /// ShowPartiallyReadyToShip are not assigned in the copy. For example, a filter with
        /// Buckets holding one bucket and ViewAll true yields a SaleOrderFilter sharing that same
        /// list object with ViewAll true.
        /// </summary>
        public SaleOrderFilter Copy()
        {
            return new SaleOrderFilter
            {
                Buckets = Buckets,
                Statuses = Statuses,
                LinkedSaleOrderId = LinkedSaleOrderId,
                WarehouseId = WarehouseId,
                CreatedBy = CreatedBy,
                CustomerId = CustomerId,
                OrderNumber = OrderNumber,
                Barcode = Barcode,
                OrderDateFrom = OrderDateFrom,
                OrderDateTo = OrderDateTo,
                ViewAll = ViewAll,
                LoadOrderAddresses = LoadOrderAddresses,
                DontLoadAdditionalInfo = DontLoadAdditionalInfo,
                CreditCard = CreditCard,
                CustomerPO = CustomerPO,
                LabelIds = LabelIds,
                UserId = UserId,
                ShowOnlyDeliveryOrders = ShowOnlyDeliveryOrders,
                ShowOnlyPickupOrders = ShowOnlyPickupOrders,
                ShowNotSendEmail = ShowNotSendEmail,
                ShowNotSendSms = ShowNotSendSms
            };
        }
    }
}
