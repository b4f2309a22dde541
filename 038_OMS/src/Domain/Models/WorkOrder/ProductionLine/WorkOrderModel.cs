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
	}
}
