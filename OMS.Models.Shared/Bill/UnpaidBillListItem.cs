/*
 * Describes one row of an unpaid bill list. Each row holds the bill header, vendor, original,
 * paid, credit and write-off amounts, open balance, purchase order deposit values, linked
 * documents, landed-cost flags, tags and attention-needed details. Unlike BillListItem, it derives
 * from BaseDto, its DueDate and OpenBalance are nullable, Type is a BusinessObjectType, and the
 * bill type sits in BillStatus. As in BillListItem, raw ids and strings marked JsonIgnore stay out
 * of JSON beside their serialized forms.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Models.Shared.Dictionaries.Brand;

namespace OMS.Models.Shared.Bill;

public class UnpaidBillListItem : BaseDto, IBrandRelation, ICategoryRelation, ILineAttentionListTarget
{
    public string BillNumber { get; set; }
    public string ReferenceNumber { get; set; }
    public string? WarehouseName { get; set; }
    public DateTime BillDate { get; set; }
    /// <summary>
    /// Nullable here, so a row can lack a due date, whereas BillListItem's DueDate is a plain
    /// DateTime.
    /// </summary>
    public DateTime? DueDate { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal CreditAmount { get; set; }
    public string PaymentTermsType { get; set; }

    #region Payment Term Details

    [JsonIgnore] public long? PaymentTermId { get; set; }
    public PaymentTerm.PaymentTermDto? PaymentTerm { get; set; }
    public decimal? WriteOffAmount { get; set; }

    #endregion
    
    public long? VendorId { get; set; }
    public string? VendorName { get; set; }
    public string? Memo { get; set; }
    public decimal OriginalAmount { get; set; }
    public decimal? OpenBalance { get; set; }
    public IList<string> LinkedExpenses { get; set; }
    public IList<NameDto> LinkedDocuments { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    /// <summary>
    /// Type holds a BusinessObjectType and the BillType enum sits in BillStatus, the reverse of
    /// BillListItem's naming.
    /// </summary>
    public BusinessObjectType Type { get; set; }
    public decimal PurchaseOrderDepositAmount { get; set; }
    public decimal? PurchaseOrderDepositPaymentTermPercent { get; set; }
    public decimal? SuggestPurchaseOrderDepositAmount { get; set; }
    public bool HaveCurrency { get; set; }

    /// <summary>
    /// Bookings and ContainerNumbers are raw strings hidden from JSON; clients receive BookingNames
    /// and ContainerNumberNames instead.
    /// </summary>
    [JsonIgnore]
    public string Bookings { get; set; }
    [JsonIgnore]
    public string ContainerNumbers { get; set; }
    public IList<NameDto>? BookingNames { get; set; }
    public IList<NameDto>? ContainerNumberNames { get; set; }

    public BillType BillStatus { get; set; }

    public IList<NameDto>? LinkedSlt { get; set; }
    /// <summary>
    /// Determines if there is a bill expense not fully applied
    /// </summary>
    public bool LandedCostNotFullyApplied { get; set; }
    public bool IgnoreLandedCostNotFullyApplied { get; set; }
    
    public CostChangeIndicator CostChangeIndicator { get; set; }
    
    #region Tags Information

    public long? TagId { get; set; }
    public string? TagName { get; set; }
    public string? TagColor { get; set; }
    public string? TagHighlightColor { get; set; }

    #endregion
    
    #region Attention needed

    [JsonIgnore] public long? AttentionNeededReasonId { get; set; }
    [JsonIgnore] public string? AttentionNeededReasonDescription { get; set; }
    public AttentionNeededReasonDto? AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string? AttentionNeededUserName { get; set; }
    public bool HasLineAttentionNeeded { get; set; }
    /// <summary>
    /// Starts as an empty list, so it is not null unless something assigns null.
    /// </summary>
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();

    #endregion

    public bool RecurringOrder { get; set; }
}
