using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.CartonCBMRules.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Bill.Save
{
    /// <summary>
    /// Item line of a bill being saved, which may have child and merged lines.
    /// </summary>
    public class BillItemContract : ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation,
        IHaveOrderTags, IShortCartonCaseOrderItem, IOrderItemCustomData, IDynamicDictionaryClassSingleRelation, IUnitOfMeasuredOrderItem
    {
        /// <summary>
        /// A public field, not a property, that is never serialized. It is only a flag for
        /// server-side processing.
        /// </summary>
        [JsonIgnore]
        public bool SkipSplitItem;

        public IList<OrderNoteDto> Notes { get; set; } = new List<OrderNoteDto>();
        public long? Id { get; set; }
        /// <summary>
        /// Position of the line on the bill.
        /// </summary>
        public int Index { get; set; }
        public long? ItemId { get; set; }
        public decimal? Qty { get; set; }

        /// <summary>
        /// Qty Per Outer Pack
        /// </summary>
        public decimal? CasePack { get; set; }
        /// <summary>
        /// TotalDecimalQuantityInOuterPacks
        /// </summary>
        public decimal? QtyCasePack { get; set; }

        /// <summary>
        /// OuterPacksPerPallet
        /// One Sided Large Container
        /// </summary>
        public decimal? CasePerPallet { get; set; }
        /// <summary>
        /// NumberOfPallets
        /// Full Sided Large Container
        /// </summary>
        public decimal? NumberOfPallets { get; set; }
        public long? CartonCBMRuleId { get; set; }
        public decimal? CBM { get; set; }
        public decimal? ActualCost { get; set; }
        public decimal? Amount { get; set; }

        /// <summary>
        /// Use instead of ParentOrderItemId due to id change when marking items as doPurchase on sale order form.
        /// Use: Set 'GroupId' by 'ParentOrderItemId' value when sale item relations on local memory (in memory changes.
        ///  In other words, not saved to DB yet)
        /// </summary>
        public long? GroupId { get; set; }
        /// <summary>
        /// Required for partly ordered child items
        /// </summary>
        public decimal? OrderedInGroup { get; set; }

        #region Inventory

        /// <summary>
        /// Maps to the <see cref="InventoryLocation"/>.
        /// </summary>
        public long? InventoryLocationId { get; set; }

        #endregion

        #region Unit of measure

        public long? UnitOfMeasureId { get; set; }

        #endregion

        #region Billable Expense

        public long? CustomerId { get; set; }
        public bool Billable { get; set; }

        #endregion

        /// <summary>
        /// Not serialized; lines given the same value here are merged into one during processing.
        /// </summary>
        [JsonIgnore] public Guid InternalMergeGroupId { get; set; }
        public IList<LinkedExpenseDto> CreateLinkedExpenses { get; set; }
        public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
        /// <summary>
        /// Nested lines under this one, typed like their parent.
        /// </summary>
        public IList<BillItemContract> ChildItems { get; set; }
        public IList<BillItemContract> MergedItems { get; set; }
        public OrderItemCustomDataModel? CustomData { get; set; }

        #region Dynamic dictionary
        /// <summary>
        /// Not in use for now, mapped to Area for the aggregated QuickBooks bill lines.
        /// </summary>
        public NameDescriptionDto? DynamicDictionaryArea { get; set; }
        public NameDescriptionDto? DynamicDictionaryClass { get; set; }
        #endregion
        
        /// <summary>
        /// Collections start empty so the mapping code can append without null checks.
        /// </summary>
        public List<BrandDto> Brands { get; set; } = new List<BrandDto>();
        public List<NameDescriptionDto> Categories { get; set; } = new List<NameDescriptionDto>();
        public IList<OrderDescriptionDto> Descriptions { get; set; } = new List<OrderDescriptionDto>();
        public IList<OrderTagDto> Tags { get; set; } = new List<OrderTagDto>();

        /// <summary>
        /// True when the line description comes from the vendor.
        /// </summary>
        public bool IsVendorDescriptionSet { get; set; }
    }
}
