/*
 * One line of the inventory valuation detail report: an item movement with who added and used it,
 * the related order, date, quantity, running quantity, costs and asset value. IsHeader and
 * IsTotalFooter let header and footer rows share this type. Two regions group landed AP bill costs
 * and fields for matching against Qb records.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports
{
    public class InventoryValuationDetailListItemDto : NameDto
    {
        public string? Description { get; set; }


        public long? UsedById { get; set; }
        public string? UsedByNumber { get; set; }


        public InventoryItemType UsedByType { get; set; }

        public long? AddedById { get; set; }
        public string? AddedByNumber { get; set; }
        public InventoryAddedByType AddedByType { get; set; }

        public TransactionType TransactionType { get; set; }

        public BusinessObjectType? OrderType { get; set; }

        public NameDto? Order { get; set; }

        public DateTime? Date { get; set; }

        public decimal? Qty { get; set; }

        public decimal RunningQty { get; set; }

        public string? UsedByName { get; set; }

        public string? AssignedTo { get; set; }

        public string? InvoiceNumber { get; set; }

        public string? Uom { get; set; }

        public decimal? Cost { get; set; }

        public decimal? UnitCost { get; set; }

        /// <summary>
        /// Not nullable, so it serializes as 0 when never set, unlike the nullable cost fields.
        /// </summary>
        public decimal AvgCOGS { get; set; }

        public decimal? AssetValue { get; set; }

        public string? InvSourceDocument { get; set; }

        public bool IsTotalFooter { get; set; }

        public bool IsHeader { get; set; }

        public decimal? TransactionAmount { get; set; }

        #region AP Costs

        /// <summary>
        /// BillId and BillNumber are hidden from Newtonsoft JSON; the Bill NameDto below is what
        /// gets serialized.
        /// </summary>
        [JsonIgnore]
        public long? BillId { get; set; }

        [JsonIgnore]
        public string? BillNumber { get; set; }


        public NameDto? Bill { get; set; }

        public string? BillReference { get; set; }

        public decimal? LandedCostPerUnit { get; set; }

        public decimal? LandedCostTotal { get; set; }

        /// <summary>
        /// Kept next to TransactionAmount so both totals, with and without landed cost, are
        /// available.
        /// </summary>
        public decimal? TransactionAmountWithLanded { get; set; }

        #endregion

        #region QB Match

        public bool? InQb { get; set; }

        /// <summary>
        /// A plain int code, not an enum.
        /// </summary>
        public int? ReasonNotInQb { get; set; }

        public string? QbMatch { get; set; }

        public bool? IsInReview { get; set; }

        public bool? IsTransfer { get; set; }

        public string? QbMatchId { get; set; }

        #endregion

        /// <summary>
        /// Sits outside both regions and is serialized normally.
        /// </summary>
        public long? TransferOrderId { get; set; }
    }
}
