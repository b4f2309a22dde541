/*
 * Defines one row of a bill list. Each row holds the bill header, vendor, amounts and balances,
 * linked documents, landed-cost flags, tag display values and attention-needed details. Some
 * values appear twice: once as a raw field that Newtonsoft's JsonIgnore keeps out of JSON, and
 * once in the serialized shape, such as PaymentTermId beside PaymentTerm and Bookings beside
 * BookingNames. Apart from ToString the class has no logic, so whatever fills it must keep paired
 * fields consistent.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Models.Shared.Dictionaries.Brand;

namespace OMS.Models.Shared.Bill
{
    public class BillListItem : NameDto, IBrandRelation, ICategoryRelation, IOpenUserTasksDto, ILineAttentionListTarget
    {
        public string BillNumber { get; set; }
        public DateTime BillDate { get; set; }
        public string ReferenceNumber { get; set; }
        public DateTime DueDate { get; set; }
        public string PaymentTermsType { get; set; }

        #region Payment Term Details

        /// <summary>
        /// Hidden from JSON in both directions, so clients see the term only through the
        /// PaymentTerm object below.
        /// </summary>
        [JsonIgnore] public long? PaymentTermId { get; set; }
        public PaymentTerm.PaymentTermDto? PaymentTerm { get; set; }
        public decimal UsedDiscount { get; set; }

        #endregion
        public long? VendorId { get; set; }
        public string VendorName { get; set; }
        public decimal Amount { get; set; }
        public string Memo { get; set; }
        public decimal OpenBalance { get; set; }
        public decimal PaidAmount { get; set; }
        public BillType Type { get; set; }
        public bool Merged { get; set; }
        public IList<string> LinkedExpenses { get; set; }
        public IList<NameDto> LinkedDocuments { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public long? PrePaidPoId { get; set; }
        public bool HaveCurrency { get; set; }
        /// <summary>
        /// Starts as an empty list, so readers can enumerate it without a null check unless
        /// something assigns null.
        /// </summary>
        public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();

        public decimal AvailableToAllocateLandedCostAmount { get; set; }
        public string? WarehouseName { get; set; }
        /// <summary>
        /// The raw Bookings string stays out of JSON and only BookingNames reaches clients; nothing
        /// in this class derives one from the other.
        /// </summary>
        [JsonIgnore]
        public string Bookings { get; set; }
        public List<NameDto>? BookingNames { get; set; }
        [JsonIgnore]
        public string ContainerNumbers { get; set; }
        public List<NameDto>? ContainerNumberNames { get; set; }

        #region Attention needed

        /// <summary>
        /// The reason id and description are hidden from JSON; the serialized form of the reason is
        /// the AttentionNeededReason object.
        /// </summary>
        [JsonIgnore] public long? AttentionNeededReasonId { get; set; }
        [JsonIgnore] public string? AttentionNeededReasonDescription { get; set; }
        public AttentionNeededReasonDto? AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string? AttentionNeededUserName { get; set; }
        public bool HasLineAttentionNeeded { get; set; }

        #endregion

        /// <summary>
        /// Initialized empty; OpenUserTasksCount is a separate value and is not computed from this
        /// list.
        /// </summary>
        public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

        #region LandedCost

        public IList<NameDto>? LinkedSlt { get; set; }

        /// <summary>
        /// Determines if there is a bill expense not fully applied
        /// </summary>
        public bool LandedCostNotFullyApplied { get; set; }

        public bool IgnoreLandedCostNotFullyApplied { get; set; }

        #endregion

        public CostChangeIndicator CostChangeIndicator { get; set; }

        #region Tags Information

        public long? TagId { get; set; }
        public string? TagName { get; set; }
        public string? TagColor { get; set; }
        public string? TagHighlightColor { get; set; }

        #endregion
        
        public bool RecurringOrder { get; set; }
        
        public int OpenUserTasksCount { get; set; }
                
        /// <summary>
        /// Returns BillNumber, which may be null, so formatting and debugger views show the bill
        /// number instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return BillNumber;
        }
    }

}
