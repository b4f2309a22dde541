/*
 * Flattens one sale order into a list row of identity, dates, customer, money totals, hold and
 * status enums, accounting figures, tags, attention data and related dictionaries, and exposes it
 * through the interfaces it implements. Two raw strings marked JsonIgnore,
 * ShipOrderSchedulingBuckets and WarehouseNamesStr, stay out of serialization beside their list
 * forms. MapWarehouses turns WarehouseNamesStr, or failing that WarehouseName, into the
 * WarehouseNames list. It must therefore run after those strings are filled and before the row is
 * serialized. Some lists start empty and others start null, so callers must check which before
 * adding.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderListItemDto :
    BaseDto,
    IBrandRelation,
    ICategoryRelation,
    ILabelRelation,
    ITargetNotes,
    IHaveAddress,
    IAltSalesRepRelation,
    IOpenUserTasksDto,
    ILineAttentionListTarget,
    ISaleOrderRestrictionRow
{
    public string OrderNumber { get; set; }
    public int OpenUserTasksCount { get; set; }

    public DateTime? ShippingDate { get; set; }
    public DateTime CreateDate { get; set; }
    public DateTime? OrderDate { get; set; }
    public DateTime? DateOfProcessing { get; set; }
    public DateTime? CancelDate { get; set; }

    public string CustomerPONumber { get; set; }
    public string CustomerName { get; set; }
    /// <summary>
    /// Фирменное название компании
    /// </summary>
    public string CustomerDisplayName { get; set; }
    public long CustomerId { get; set; }
    public string CustomerPhone { get; set; }

    public string WarehouseName { get; set; }
    public decimal Amount { get; set; }
    public decimal TotalQty { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal TotalWithoutTax { get; set; }
    public SaleOrderBucket Bucket { get; set; }
    public SaleOrderStatus Status { get; set; }

    /// <summary>
    /// Kept out of JSON; nothing in this class turns it into ShipOrderSchedulingBucketCounts, which
    /// is serialized and starts as null.
    /// </summary>
    [JsonIgnore]
    public string ShipOrderSchedulingBuckets { get; set; }

    public IList<ShipOrderSchedulingBucketCountDto> ShipOrderSchedulingBucketCounts { get; set; }
    public SaleOrderInventoryStatus InventoryStatus { get; set; }
    public OrderHoldOnReason OriginalHoldOnReason { get; set; }
    public OrderHoldOnReason HoldOnReason { get; set; }
    public HoldOnStatus HoldOnStatus { get; set; }
    public bool OverrideAdminApproved { get; set; }
    public SaleOrderStatus? PreHoldStatus { get; set; }
    public HoldOrderStatus HoldOrderStatus { get; set; }

    public bool HasHoldOnShipOrders { get; set; }
    /// <summary>
    /// Nullable, unlike the order's own HoldOnReason and HoldOnStatus, so a row with no linked
    /// value reads null rather than the enum's default.
    /// </summary>
    public OrderHoldOnReason? LinkedShipOrderHoldOnReason { get; set; }
    public HoldOnStatus? LinkedShipOrderHoldOnStatus  { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
    public string ManualHoldOnReasonText { get; set; }
    public OrderRestrictionInfoDto RestrictionInfo { get; set; }

    public SaleOrderQuotingStatus QuotingStatus { get; set; }

    public SaleOrderSubStatus SubStatus { get; set; }
    public SaleOrderECommerceSubStatus ECommerceSubStatus { get; set; }
    public decimal PrepaymentAmount { get; set; }

    public bool IsApprovedByCustomer { get; set; }
    public bool HoldOrder { get; set; }
    
    /// <summary>
    /// Starts as an empty list, so counting or adding needs no null check.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

    #region Accounting Info

    /// <summary>
    /// All four are nullable, so a missing accounting figure stays null instead of showing as zero.
    /// </summary>
    public decimal? OpenBalance { get; set; }
    public decimal? DepositDue { get; set; }
    public decimal? ShippingDue { get; set; }
    public decimal? PaymentAmount { get; set; }

    #endregion

    #region Dictionaries

    /// <summary>
    /// These dictionary lists, like PurchaseOrders, Notes and OrderAddresses, are not initialized
    /// and stay null until assigned.
    /// </summary>
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public List<LabelDto> Labels { get; set; }

    public List<SalesRepresentativeDto> AltSalesReps { get; set; }

    #endregion

    public IList<NameDto> PurchaseOrders { get; set; }

    #region Purchase Request Info

    public SaleOrderRequestedSubStatus SaleOrderRequestedSubStatus { get; set; }

    #endregion

    public bool HaveCurrency { get; set; }
    public DateTime? LastExpectedDate { get; set; }

    public string UserName { get; set; }
    public string AssignedUser { get; set; }
    public string Barcode { get; set; }
    public SaleOrderType SaleOrderType { get; set; }
    public bool UnRead { get; set; }
    public string SalesRepresentative { get; set; }
    public string PaymentTerm { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderAddressDto> OrderAddresses { get; set; }
    public string ShippingZoneName { get; set; }
    public bool ContainsReturn { get; set; }
    public bool FullReturn { get; set; }
    public int Aging { get; set; }
    /// <summary>
    /// Nullable, so unknown shipping and invoicing figures stay distinct from zero.
    /// </summary>
    public decimal? BalanceToShip { get; set; }
    public decimal? QtyToShip { get; set; }
    public decimal? ShippedInvoicedQty { get; set; }
    public decimal? ShippedInvoicedAmount { get; set; }
    public decimal? NotShippedInvoicedAmount { get; set; }
    public bool HasDeliveryItems { get; set; }

    public bool HasPickUpItems { get; set; }
    /// <summary>
    /// Дата последней отправки по email
    /// </summary>
    public DateTime? LastEmailDate { get; set; }

    public DateTime? EmailScheduleDate { get; set; }
    /// <summary>
    /// Помечает случаи с отказом при отправке по email
    /// </summary>
    public bool IsFailedEmail { get; set; }

    /// <summary>
    /// Дата последней отправки сообщения
    /// </summary>
    public DateTime? LastSmsDate { get; set; }
    /// <summary>
    /// Можно закрыть без закрытия shipment'ов
    /// </summary>
    public bool CanCloseOrder { get; set; }

    /// <summary>
    /// Semicolon-separated input read by MapWarehouses; JsonIgnore keeps it out of output, leaving
    /// only the parsed WarehouseNames list.
    /// </summary>
    [JsonIgnore]
    public string WarehouseNamesStr { get; set; }

    /// <summary>
    /// Starts empty; MapWarehouses only appends and never clears, so a second call adds the names
    /// again.
    /// </summary>
    public IList<string> WarehouseNames { get; set; } = new List<string>();
    public bool RecurringOrder { get; set; }
    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }

    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }
    public bool HasLineAttentionNeeded { get; set; }

    /// <summary>
    /// Starts empty, unlike most other lists here.
    /// </summary>
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } =
        new List<DocumentItemAttentionLineModel>();

    /// <summary>
    /// Fills WarehouseNames from WarehouseNamesStr, or from WarehouseName when that string is null
    /// or empty; entries already in the list are kept.
    /// </summary>
    public void MapWarehouses()
    {
        // Fallback: with no combined string the single WarehouseName is used, and if that is empty
        // too the list is left unchanged.
        if (string.IsNullOrEmpty(WarehouseNamesStr))
        {
            if (!String.IsNullOrEmpty(WarehouseName))
                WarehouseNames.Add(WarehouseName);
            return;
        }

        // Distinct removes repeats only inside the string, and parts are not trimmed. For example,
        // "A;B;A;" splits to A, B, A and an empty part, Distinct leaves A, B and the empty part,
        // and the empty part is skipped, giving [A, B]. "A; B" gives "A" and " B".
        foreach (string warehouse in WarehouseNamesStr.Split(';').Distinct().ToList())
        {
            if (!string.IsNullOrEmpty(warehouse))
                WarehouseNames.Add(warehouse);
        }
    }

    /// <summary>
    /// Returns only the order number, so it is null when OrderNumber is unset.
    /// </summary>
    public override string ToString()
    {
        return OrderNumber;
    }
}
