/*
 * Carries an EDI purchase order between the commerce platform's remote API and the OMS. The header
 * holds the dates, addresses, party blocks and payment amounts, and the order has line items and
 * shipments under it. Newtonsoft.Json attributes rename three properties so that their wire names
 * differ from the C# names. The constructor fills in only Items, so the other collections stay
 * null until something sets them.
 */
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Models;
using Newtonsoft.Json;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Edi
{
    /// <summary>
    /// Fixes the generic item type of IEcpOrderDto to EdiEcpOrderItemDto, so Items and the
    /// interface's item type always agree.
    /// </summary>
    public class EdiEcpOrderDto : BaseDto, IEcpOrderDto<EdiEcpOrderItemDto>, IIdModel
    {
        /// <summary>
        /// Starting Items as an empty list lets callers add lines or loop over them without a null
        /// check. Deserialization that supplies an "Items" value can still replace it.
        /// </summary>
        public EdiEcpOrderDto()
        {
            Items = new List<EdiEcpOrderItemDto>();
        }

        public long? ChannelId { get; set; }
        public string ShippingMethod { get; set; }
        public string ExternalId { get; set; }
        public string SubmitterId { get; set; }

        /// <summary>
        /// On the wire this is "OrderStatus", and a JSON field named "Status" would not bind here.
        /// EdiStatus is a separate nullable code.
        /// </summary>
        [JsonProperty("OrderStatus")]
        public int Status { get; set; }

        public int? EdiStatus { get; set; }
        /// <summary>
        /// SalesOrderDate, ShipNoLaterDate and CancelIfNotDeliveredByDate are non-nullable. If JSON
        /// leaves them out they hold DateTime.MinValue rather than null, while
        /// DeliveryRequestedDate stays null.
        /// </summary>
        public DateTime SalesOrderDate { get; set; }

        public DateTime? DeliveryRequestedDate { get; set; }

        public DateTime ShipNoLaterDate { get; set; }
        public DateTime CancelIfNotDeliveredByDate { get; set; }

        /// <summary>
        /// Bound to the JSON name "PoNumber", so this holds the purchase order number even though
        /// the property is named SONumber.
        /// </summary>
        [JsonProperty("PoNumber")]
        public string SONumber { get; set; }

        /// <summary>
        /// The address objects bind to "ShippingAddress" and "BillingAddress". They sit alongside
        /// the flat ShipTo, OrderedBy and BuyingParty string fields further down and are not
        /// derived from them.
        /// </summary>
        [JsonProperty("ShippingAddress")]
        public EcpOrderAddressDto ShippingAddressModel { get; set; }

        [JsonProperty("BillingAddress")]
        public EcpOrderAddressDto BillingAddressModel { get; set; }

        /// <summary>
        /// PaidAmount and DiscountAmount are nullable, so an unset amount can be told apart from
        /// zero. PaidCardType is an enum and falls back to its default member when it is unset.
        /// </summary>
        public decimal? PaidAmount { get; set; }

        public CreditCardTypes PaidCardType { get; set; }

        public bool IsSsccCodeRequired { get; set; }

        public decimal? DiscountAmount { get; set; }

        public string InvoiceNumber { get; set; }

        public string VendorNumber { get; set; }
        public string CustomerPoNumber { get; set; }
        public bool IsFba { get; set; }
        public string PoType { get; set; }
        public string CustomerOrderNumber { get; set; }
        public bool RequireSingleShipment { get; set; }
        public string Currency { get; set; }
        public string CarrierCode { get; set; }
        public string SpecialOrderOrGiftMessages { get; set; }
        /// <summary>
        /// The allowance or charge fields, including PercentageValue, are kept as raw strings with
        /// no numeric parsing or validation here.
        /// </summary>
        public string AllowanceOrChargeIndicator { get; set; }
        public string AllowanceOrChargeCode { get; set; }
        public string AllowanceorChargePercentageQualifier { get; set; }
        public string PercentageValue { get; set; }
        public string MethodOfHandling { get; set; }
        public string TransportationService { get; set; }
        public string OrderedByName { get; set; }
        public string OrderedByRefNum { get; set; }
        public string OrderedByAddress1 { get; set; }
        public string OrderedByAddress2 { get; set; }
        public string OrderedByCity { get; set; }
        public string OrderedByState { get; set; }
        public string OrderedByZip { get; set; }
        public string OrderedByCountryCode { get; set; }
        public string BuyingPartyCustomerName { get; set; }
        public string BuyingPartyRefNumber { get; set; }
        public string BuyingPartyAddress1 { get; set; }
        public string BuyingPartyAddress2 { get; set; }
        public string BuyingPartyCity { get; set; }
        public string BuyingPartyState { get; set; }
        public string BuyingPartyZip { get; set; }
        public string BuyingPartyCountryCode { get; set; }
        public string ShipToName { get; set; }
        public string ShipToRefNumber { get; set; }
        public string ShipToAddress1 { get; set; }
        public string ShipToAddress2 { get; set; }
        public string ShipToCity { get; set; }
        public string ShipToState { get; set; }
        public string ShipToZip { get; set; }
        public string ShipToCountryCode { get; set; }
        public string HomeDepotBuyingOfficeNumber { get; set; }
        public string ShipmentDestination { get; set; }
        public string HomeDepotDepartmentNumber { get; set; }
        public string MerchandiseVendorNumber { get; set; }
        public string HomeDepotStoreNumber { get; set; }
        public string TypeOfOrder { get; set; }
        public string PoReasonCode { get; set; }
        public string ContactType { get; set; }
        public string ContactName { get; set; }
        public string ContactQualifier { get; set; }
        public string ContactAreaCode { get; set; }
        public string ContactPhoneNumber1 { get; set; }
        public string ContactPhoneNumber2 { get; set; }
        /// <summary>
        /// TotalTransactionAmount is a string, unlike the decimal PaidAmount, so any arithmetic on
        /// it needs a parse first.
        /// </summary>
        public string TotalTransactionAmount { get; set; }
        public string CustomerExternalId { get; set; }
        public string CustomerName { get; set; }
        public IList<EdiEcpOrderItemDto> Items { get; set; }
        /// <summary>
        /// Unlike Items, Shipments is not initialized and is null unless it is assigned or
        /// deserialized.
        /// </summary>
        public IList<EdiEcpShipmentDto> Shipments { get; set; }

        /// <summary>
        /// ReturnOrderIds is also not initialized and is null until it is set.
        /// </summary>
        public IList<long> ReturnOrderIds { get; set; }
    }
}
