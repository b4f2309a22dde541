using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.WorkOrder.ProductionLine
{
	/// <summary>
	/// Production-line work order, distinct from the WorkOrderModel in the WorkOrder namespace,
	/// which has the same name.
	/// </summary>
	public class WorkOrderModel : NumberModel
	{
		public long? ProductionLineRequestId { get; set; }
		public string Name { get; set; }
		public WorkOrderType WorkOrderType { get; set; }
		public string Description { get; set; }
		public string SecondaryDescription { get; set; }
		public WorkOrderTemplateListItemDto Template { get; set; }
		public NameDto Warehouse { get; set; }
		public WorkOrderStatus Status { get; set; }

		/// <summary>
		/// The approval state of the order the work order was made for.
		/// </summary>
		public OMS.Shared.Common.Enums.OrderStatus OrderStatus { get; set; }
		public SellingItemModel Item { get; set; }
		public decimal? Qty { get; set; }
		public decimal? ReceivedQty { get; set; }
		public bool PromptToSaveChangesToTemplate { get; set; }
		public NameDto AllocationWarehouse { get; set; }
		public IList<WorkOrderProductionFlowModel> ProductionFlowItems { get; set; }
		public IList<WorkOrderBillOfMaterialModel> BillOfMaterialItems { get; set; }
		public IList<WorkOrderCategoryModel> Categories { get; set; }
		public bool GroupJournalEntryItemsByChartOfAccount { get; set; }
		public IList<WorkOrderJournalEntryItemDto> JournalEntryItems { get; set; }

		/// <summary>
		/// Defaults for a new production flow step, matching its UnitsPerCase and CasePerPallet.
		/// </summary>
		public decimal? DefaultUnitsPerCase { get; set; }
		public int? DefaultCasePerPallet { get; set; }
		public UnitOfMeasureDto UnitOfMeasure { get; set; }
		public UnitOfMeasureDto DisplayUnitOfMeasure { get; set; }
		
		/// <summary>
		/// When FromSaleOrder is set, SaleOrderItemId names the originating sale order line.
		/// </summary>
		public bool FromSaleOrder { get; set; }
		public long? SaleOrderItemId { get; set; }
		public bool CanChangeAllocationStore { get; set; }
		
		public bool HasReceivedQty { get; set; }
		public IList<WorkOrderRelatedSaleOrderInfo> RelatedSaleOrders { get; set; }
		public bool PrintCaseLabelWithCompanyInfo { get; set; }
		public decimal LandedCostAmount { get; set; }
		public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
		/// <summary>
		/// ObservableCollection raises change events, so bound views refresh when notes are added
		/// or removed.
		/// </summary>
		public ObservableCollection<OrderNoteModel> Notes { get; set; }

		public bool SkipTransferRequestCreationForAvailableItems { get; set; }

		/// <summary>
		/// The id the work order has in an outside system, when it came from one.
		/// </summary>
		public string ExternalId { get; set; }

		/// <summary>
		/// The templates the work order can be built from, as the server offers them.
		/// </summary>
		public IList<WorkOrderTemplateListItemDto> Templates { get; set; }

		/// <summary>
		/// The dictionary items (machine types and sub-types) the work order's lines use.
		/// </summary>
		public IList<WorkOrderDynamicDictionaryItemModel> DynamicDictionaryItems { get; set; }

		/// <summary>
		/// The quantity in the display unit of measure.
		/// </summary>
		public decimal? DisplayQty { get; set; }

		/// <summary>
		/// The pick-and-pack item the work order produces when it has no item of its own.
		/// </summary>
		public SellingItemModel PnpItem { get; set; }

		/// <summary>
		/// The kind of label the work order's tickets print.
		/// </summary>
		public OMS.Shared.Common.Enums.WorkOrder.ProductionLabelType ProductionLabelType { get; set; }

		/// <summary>
		/// The quantities reserved for the bill of materials (by line id).
		/// </summary>
		public IList<IdQtyDto> Reservations { get; set; }

		/// <summary>
		/// A shallow copy of the work order (its lists are shared with the original).
		/// </summary>
		public object BaseClone() => MemberwiseClone();
	}

	/// <summary>
	/// A dictionary item a work order uses, with the dictionary it comes from.
	/// </summary>
	public class WorkOrderDynamicDictionaryItemModel
	{
		public OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType DictionaryType { get; set; }

		public OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryItemDto Value { get; set; }
	}
}
