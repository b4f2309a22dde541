/*
 * Carries a whole work order to be saved in one request. It holds the header fields (name,
 * descriptions, type, template, item, ordered quantity and units, warehouses, status) and flags
 * for printing, ticket opening, reserving, receiving, closing and journal grouping. It also holds
 * the nested tickets, tasks, production flows, bill-of-material lines, categories, landed cost
 * documents and notes. The nested lines reuse the other Save contracts, so changing one of them
 * also changes the shape of this payload.
 */
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder.Save;

/// <summary>
/// Implements IContainsWarehouseContract, so an instance can be passed wherever that interface is
/// expected.
/// </summary>
public class SaveWorkOrderContract : IContainsWarehouseContract
{
    public long? Id { get; set; }
    public long? UnitOfMeasureSetId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string SecondaryDescription { get; set; }
    public WorkOrderType WorkOrderType { get; set; }
    public long? TemplateId { get; set; }
    public long? ItemId { get; set; }
    public decimal? OrderedQty { get; set; }
    public bool AutoPrintWorkOrderOnSave { get; set; }
    public bool AutoOpenTicket { get; set; }
    public bool PromtToSaveChangesToTemplate { get; set; }
    public bool FlowTickets { get; set; }
    public WorkOrderStatus Status { get; set; }
    public IList<SaveWorkOrderTicketContract> Tickets { get; set; }
    public IList<SaveWorkOrderTaskContract> Tasks { get; set; }
    public long? WarehouseId { get; set; }
    public AllocationType DefaultAllocationType { get; set; }
    public bool SetItemQtyBaseOnWorkOrderQty { get; set; }
    public long? ProductionLineRequestId { get; set; }
    public IList<SaveWorkOrderProductionFlowContract> ProductionFlows { get; set; }
    /// <summary>
    /// Each entry uses SaveWorkOrderBillOfMaterialContract, the same line type that
    /// CopyWorkOrderBillOfMaterialToItemModel carries.
    /// </summary>
    public IList<SaveWorkOrderBillOfMaterialContract> BillOfMaterials { get; set; }
    public IList<SaveWorkOrderCategoryContract> Categories { get; set; }
    public bool Close { get; set; }
    public bool NeedReserve { get; set; }
    public bool NeedReceive { get; set; }
    public bool RecordBillOfMaterialConsummation { get; set; }
    public bool GroupJournalEntryItemsByChartOfAccount { get; set; }
    /// <summary>
    /// Ids of tickets to remove are sent in their own list, separate from the Tickets being saved.
    /// </summary>
    public IList<long> TicketIdsForRemove { get; set; }
    public long? AllocationWarehouseId { get; set; }
    public bool SkipTransferRequestCreationForAvailableItems { get; set; }
    public long? DisplayUnitOfMeasureId { get; set; }
    public bool PrintCaseLabelWithCompanyInfo { get; set; }

    /// <summary>
    /// FromSaleOrder and SaleOrderItemId tie the work order to a sale order line.
    /// </summary>
    public bool FromSaleOrder { get; set; }
    public long? SaleOrderItemId { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
}
