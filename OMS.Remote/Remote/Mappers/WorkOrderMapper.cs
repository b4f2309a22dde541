/*
 * Translates work orders between remote DTOs and the shared models used for display and saving.
 * MapNewModel turns a loaded DTO into a model and builds production flow, bill of material and
 * category models through the private overloads. The save overload flattens an edited model back
 * into a save contract and reduces referenced objects to their ids. Both directions use the
 * injected note mapper for notes, and some fields change name on the way, such as the model's Qty
 * and the contract's OrderedQty.
 */
namespace OMS.Remote.Mappers;

using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Base;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder;
using OMS.Models.Shared.WorkOrder.Save;
using OMS.Shared.Common.Enums;

public class WorkOrderMapper
{
    private readonly OrderNoteMapper _orderNoteMapper;

    public WorkOrderMapper(OrderNoteMapper orderNoteMapper)
    {
        _orderNoteMapper = orderNoteMapper;
    }

    /// <summary>
    /// Wraps each name DTO in a NameModel through its constructor and keeps the input order; an
    /// empty list gives an empty list.
    /// </summary>
    public IList<NameModel> Map(IList<NameDto> contracts)
    {
        var models = new List<NameModel>();

        foreach (var contract in contracts)
        {
            var model = new NameModel(contract);
            models.Add(model);
        }

        return models;
    }

    /// <summary>
    /// Builds the save contract from the edited model plus caller-chosen flags, such as whether to
    /// close, reserve or receive. Optional references like template, item, warehouse and units of
    /// measure are sent only as ids, so a null reference becomes a null id. The production flow,
    /// bill of material and category collections are projected without a null check, so they must
    /// be non-null, while null notes stay null in the contract.
    /// </summary>
    public SaveWorkOrderContract Map(
        WorkOrderModel model,
        bool close,
        bool needReserve,
        bool needReceive,
        bool recordBillOfMaterialConsummation,
        IList<long> ticketIdsForRemove)
    {
        // Select(Map) binds by element type: production flows and categories go to the matching
        // private overloads, and bill of material lines go through the public MapBillOfMaterial.
        var contract = new SaveWorkOrderContract
        {
            Id = model.Id,
            Name = model.Name,
            Description = model.Description,
            SecondaryDescription = model.SecondaryDescription,
            WorkOrderType = model.WorkOrderType,
            TemplateId = model.Template?.Id,
            ItemId = model.Item?.Id,
            OrderedQty = model.Qty,
            PromtToSaveChangesToTemplate = model.PromptToSaveChangesToTemplate,
            Status = model.Status,
            WarehouseId = model.Warehouse?.Id,
            SaleOrderItemId = model.SaleOrderItemId,
            ProductionFlows = model.ProductionFlowItems.Select(Map).ToList(),
            BillOfMaterials = model.BillOfMaterialItems.Select(MapBillOfMaterial).ToList(),
            Categories = model.Categories.Select(Map).ToList(),
            ProductionLineRequestId = model.ProductionLineRequestId,
            Close = close,
            NeedReserve = needReserve,
            NeedReceive = needReceive,
            RecordBillOfMaterialConsummation = recordBillOfMaterialConsummation,
            TicketIdsForRemove = ticketIdsForRemove,
            GroupJournalEntryItemsByChartOfAccount = model.GroupJournalEntryItemsByChartOfAccount,
            AllocationWarehouseId = model.AllocationWarehouse?.Id,
            SkipTransferRequestCreationForAvailableItems = model.SkipTransferRequestCreationForAvailableItems,
            DisplayUnitOfMeasureId = model.DisplayUnitOfMeasure?.Id,
            PrintCaseLabelWithCompanyInfo = model.PrintCaseLabelWithCompanyInfo,
            LandedCostDocuments = model.LandedCostDocuments,
            Notes = model.Notes?
                .Select(n =>
                {
                    // Each note is converted without a business object type, unlike the load
                    // direction.
                    return _orderNoteMapper.Map(n);
                })
                .ToList(),
        };

        return contract;
    }

    /// <summary>
    /// Builds a display model from a loaded DTO, copying referenced objects as they are and
    /// converting nested collections with the private overloads. A null production flow, bill of
    /// material or category collection stays null, but null notes become an empty collection, so
    /// Notes is never null here.
    /// </summary>
    public WorkOrderModel MapNewModel(WorkOrderDto dto)
    {
        var model = new WorkOrderModel
        {
            Id = dto.Id,
            Name = dto.Name,
            Number = dto.Number,
            Description = dto.Description,
            SecondaryDescription = dto.SecondaryDescription,
            Template = dto.Template,
            Warehouse = dto.Warehouse,
            Status = dto.Status,
            Item = dto.Item,
            Qty = dto.OrderedQty,
            DefaultUnitsPerCase = dto.DefaultUnitsPerCase,
            DefaultCasePerPallet = dto.DefaultCasePerPallet,
            WorkOrderType = dto.WorkOrderType,
            PromptToSaveChangesToTemplate = dto.PromtToSaveChangesToTemplate,
            ProductionFlowItems = dto.ProductionFlows?.Select(Map).ToList(),
            BillOfMaterialItems = dto.BillOfMaterials?.Select(Map).ToList(),
            Categories = dto.Categories?.Select(Map).ToList(),
            ProductionLineRequestId = dto.ProductionLineRequestId,
            ReceivedQty = dto.ReceivedQty,
            GroupJournalEntryItemsByChartOfAccount = dto.GroupJournalEntryItemsByChartOfAccount,
            JournalEntryItems = dto.JournalEntryItems,
            AllocationWarehouse = dto.AllocationWarehouse,
            UnitOfMeasure = dto.UnitOfMeasure,
            DisplayUnitOfMeasure = dto.DisplayUnitOfMeasure,
            FromSaleOrder = dto.FromSaleOrder,
            CanChangeAllocationStore = dto.CanChangeAllocationStore,
            HasReceivedQty = dto.HasReceivedQty,
            RelatedSaleOrders = dto.RelatedSaleOrders,
            PrintCaseLabelWithCompanyInfo = dto.PrintCaseLabelWithCompanyInfo,
            LandedCostAmount = dto.LandedCostAmount,
            LandedCostDocuments = dto.LandedCostDocuments,
            Notes = dto.Notes != null
                ? new(dto.Notes.Select(n =>
                {
                    // Each note is tagged with the work order business object type as it is
                    // converted.
                    return _orderNoteMapper.Map(
                        n,
                        BusinessObjectType.WorkOrder);
                }))
                : new(),
        };

        return model;
    }

    /// <summary>
    /// Flattens a bill of material line for saving. The item supplies both its id and its type, so
    /// both are null when no item is set. The production flow is reduced to its id and name.
    /// </summary>
    public SaveWorkOrderBillOfMaterialContract MapBillOfMaterial(WorkOrderBillOfMaterialModel model)
    {
        var contract = new SaveWorkOrderBillOfMaterialContract
        {
            Id = model.Id,
            ItemId = model.Item?.Id,
            ItemType = model.Item?.Type,
            Qty = model.Qty,
            OriginalQty = model.OriginalQty,
            UnitsPerQty = model.UnitsPerQty,
            UnitOfMeasureId = model.UnitOfMeasure?.Id,
            WorkOrderProductionFlowId = model.ProductionFlow?.Id,
            WorkOrderProductionFlowName = model.ProductionFlow?.Name,
            AllocationType = model.AllocationType,
            Status = model.Status,
            TotalCost = model.TotalCost,
            ShowOnPickOrder = model.ShowOnPickOrder,
        };

        return contract;
    }

    /// <summary>
    /// The category and its id must be present, because Id.Value throws when the id is null. A
    /// missing production flow only leaves the flow id and name null.
    /// </summary>
    private SaveWorkOrderCategoryContract Map(WorkOrderCategoryModel model)
    {
        var contract = new SaveWorkOrderCategoryContract
        {
            Id = model.Id,
            CategoryId = model.Category.Id.Value,
            WorkOrderProductionFlowId = model.ProductionFlow?.Id,
            WorkOrderProductionFlowName = model.ProductionFlow?.Name,
        };

        return contract;
    }

    /// <summary>
    /// Copies the editable production flow settings into a save contract. Model values such as
    /// produced quantity, status, tickets and machines are not sent.
    /// </summary>
    private SaveWorkOrderProductionFlowContract Map(WorkOrderProductionFlowModel model)
    {
        var contract = new SaveWorkOrderProductionFlowContract
        {
            Id = model.Id,
            Index = model.Index,
            Name = model.Name,
            ShortName = model.ShortName,
            Qty = model.Qty,
            UnitsPerCase = model.UnitsPerCase,
            CasePerPallet = model.CasePerPallet,
            MachineType = model.MachineType,
            MachineSubType = model.MachineSubType,
            AllowPrintCompleteLabel = model.AllowPrintCompleteLabel,
            Note = model.Note,
            ScheduledDate = model.ScheduledDate,
        };

        return contract;
    }

    /// <summary>
    /// A null DTO returns null, because bill of material and category DTOs pass their possibly
    /// absent flow through this overload.
    /// </summary>
    private WorkOrderProductionFlowModel Map(WorkOrderProductionFlowDto dto)
    {
        if (dto == null)
        {
            return null;
        }

        // Machines are the distinct non-empty performer names on the flow's tickets, each wrapped
        // in a name DTO with only Name set. Tickets performed by A, B and A again give two
        // machines. Tickets must be non-null.
        var machines = dto.Tickets
            .Where(x => !string.IsNullOrEmpty(x.PerformerName))
            .Select(x => x.PerformerName)
            .Distinct()
            .Select(x => new NameDto
            {
                Name = x,
            })
            .ToList();

        var model = new WorkOrderProductionFlowModel
        {
            Id = dto.Id,
            Index = dto.Index,
            Name = dto.Name,
            ShortName = dto.ShortName,
            Qty = dto.Qty,
            UnitsPerCase = dto.UnitsPerCase,
            CasePerPallet = dto.CasePerPallet,
            ProducedQty = dto.ProducedQty,
            Status = dto.Status,
            Tickets = dto.Tickets,
            Machines = machines,
            MachineType = dto.MachineType,
            MachineSubType = dto.MachineSubType,
            AllowPrintCompleteLabel = dto.AllowPrintCompleteLabel,
            Note = dto.Note,
        };

        return model;
    }

    /// <summary>
    /// Converts a bill of material line and derives availability from the allocated and in-stock
    /// quantities.
    /// </summary>
    private WorkOrderBillOfMaterialModel Map(WorkOrderBillOfMaterialDto dto)
    {
        var model = new WorkOrderBillOfMaterialModel
        {
            Id = dto.Id,
            Item = dto.Item,
            Qty = dto.Qty,
            OriginalQty = dto.OriginalQty,
            UnitsPerQty = dto.UnitsPerQty,
            AllocatedQty = dto.AllocatedQty,
            ScannedQty = dto.ScannedQty,
            UnitOfMeasure = dto.UnitOfMeasure,
            ProductionFlow = Map(dto.ProductionFlow),
            AllocationType = dto.AllocationType,
            Status = dto.Status,
            InStockQty = dto.InStockQty,
            AvailableQty = dto.AllocatedQty + dto.InStockQty.GetValueOrDefault(),
            TotalCost = dto.TotalCost,
            ShowOnPickOrder = dto.ShowOnPickOrder,
        };

        // Computed after the initializer because it reads the model's own values. With Qty 10,
        // allocated 3 and in stock 4, available is 7 and not available is 3. A missing in-stock
        // value counts as zero, and the result is negative when more is available than ordered.
        model.NotAvailableQty = model.Qty - model.AvailableQty;

        return model;
    }

    /// <summary>
    /// Reuses the production flow overload, so a missing flow stays null.
    /// </summary>
    private WorkOrderCategoryModel Map(WorkOrderCategoryDto dto)
    {
        var model = new WorkOrderCategoryModel
        {
            Id = dto.Id,
            Category = dto.Category,
            ProductionFlow = Map(dto.ProductionFlow),
        };

        return model;
    }
}
