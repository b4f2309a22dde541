/*
 * Represents one row of a bill list. It holds number, reference, dates, vendor, amounts (total,
 * open balance, paid, used discount), type, merge flag, linked documents and expenses, brands,
 * categories, bookings and containers. It also holds landed-cost flags, cost change indicator, tag
 * display fields, recurring flag, open user tasks and attention-needed details for the bill and
 * its lines. ToString returns BillNumber.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.PaymentTerm;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.Bill
{
    public class BillListItemModel : IdModel, IBrandRelation, ICategoryRelation
    {
        public string BillNumber { get; set; }
        public string ReferenceNumber { get; set; }
        public DateTime BillDate { get; set; }
        public DateTime DueDate { get; set; }
        public string PaymentTerms { get; set; }
        public PaymentTermDto PaymentTerm { get; set; }
        public decimal UsedDiscount { get; set; }
        public long? VendorId { get; set; }
        public string VendorName { get; set; }
        public decimal Amount { get; set; }
        public decimal OpenBalance { get; set; }
        public decimal PaidAmount { get; set; }
        public string Memo { get; set; }
        /// <summary>
        /// Unlike the other members this is a public field, not a property, so code that reflects
        /// over properties alone will not see it.
        /// </summary>
        public IList<string> LinkedExpenses;
        public BillType Type { get; set; }
        public bool Merged { get; set; }
        public IList<NameModel> LinkedDocuments { get; set; }

        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public long? PrePaidPoId { get; set; }
        public bool HaveCurrency { get; set; }

        public decimal AvailableToAllocateLandedCostAmount { get; set; }

        public string WarehouseName { get; set; }

        public List<NameDto> Bookings { get; set; }
        public List<NameDto> ContainerNumbers { get; set; }
        public AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }
        public bool HasLineAttentionNeeded { get; set; }

        public IList<OMS.Models.Shared.Base.NameDto> LinkedSlt { get; set; }

        public bool LandedCostNotFullyApplied { get; set; }

        public bool IgnoreLandedCostNotFullyApplied { get; set; }

        public CostChangeIndicator CostChangeIndicator { get; set; }

        /// <summary>
        /// Returns the bill number, or null when none is set.
        /// </summary>
        public override string ToString()
        {
            return this.BillNumber;
        }

        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }
        public bool RecurringOrder { get; set; }
        public int OpenUserTasksCount { get; set; }
        public IList<NameModel> OpenUserTasks { get; set; }
        /// <summary>
        /// Starts as an empty list, unlike the other collections here, which stay null until
        /// assigned. Readers can therefore enumerate it without a null check.
        /// </summary>
        public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();
    }
}
