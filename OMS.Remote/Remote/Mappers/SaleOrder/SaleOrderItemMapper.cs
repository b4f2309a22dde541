/*
 * Translates sale order lines and related data between the client-side models and the transfer
 * objects exchanged with the server, in both directions. Most methods share the name Map and are
 * told apart by parameter type, so the compiler picks the overload; the line mappings reach the
 * description mappings this way, and the requirement configuration mapping reaches the step
 * mapping. Notes and tags are handed to the injected OrderNoteMapper and OrderTagMapper, while
 * descriptions, profit-and-loss rows, allocation details, unit-of-measure figures and requirement
 * configurations are converted here. Apart from the two injected mappers in readonly fields, the
 * class keeps no state, so its methods can be called in any order and as often as needed.
 * Descriptions built here, and notes built by the private note mapping, are stamped with the
 * SaleOrderItem entity type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Base;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Domain.Models.SaleOrders.Save;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.CreateRequirements;
using OMS.Models.Shared.SaleOrder.ProfitAndLoss;
using OMS.Models.Shared.SaleOrder.Save;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Remote.Mappers.SaleOrder
{
    /// <summary>
    /// Converts sale order lines and their parts with plain field-by-field copies, adding only a
    /// few defaults, derived ids and status adjustments.
    /// </summary>
    public class SaleOrderItemMapper
    {
        /// <summary>
        /// Converts notes in both directions: its Map is used on the notes of outgoing lines, and,
        /// called with BusinessObjectType.SaleOrderItem, on the incoming notes of lines and
        /// profit-and-loss rows.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;
        /// <summary>
        /// Converts tags in both directions; outgoing lines receive a List of its results and
        /// incoming lines an ObservableCollection.
        /// </summary>
        private readonly OrderTagMapper _orderTagMapper;

        /// <summary>
        /// Stores both mappers as given, with no null check; they are only read afterwards, so one
        /// instance can serve any number of mapping calls.
        /// </summary>
        public SaleOrderItemMapper(OrderNoteMapper orderNoteMapper, OrderTagMapper orderTagMapper)
        {
            _orderNoteMapper = orderNoteMapper;
            _orderTagMapper = orderTagMapper;
        }

        /// <summary>
        /// Converts order lines to the objects sent to the server, one for each model and in the
        /// same order. models must not be null.
        /// </summary>
        public List<SaleOrderItemDto> Map(IList<SaleOrderItemModel> models)
        {
            // Starts empty and gains exactly one DTO per model, so an empty input list gives an
            // empty result.
            var result = new List<SaleOrderItemDto>();

            foreach (var model in models)
            {
                // Nullable Qty, Rate and ActualCost fall back to 0: a line with Qty null is sent
                // with Ordered 0. ItemId and CartonCBMRuleId are read from the attached Item and
                // CartonCBMRule objects, and a selected Warehouse wins over AllocationWarehouseId:
                // Warehouse with Id 7 and AllocationWarehouseId 3 sends 7, while no Warehouse
                // sends 3. Notes, Tags and Descriptions stay null when the model's collections are
                // null.
                var contract = new SaleOrderItemDto
                {
                    Id = model.Id,
                    ItemId = model.Item?.Id,
                    Item = model.Item,
                    Ordered = model.Qty ?? 0,
                    OriginalQty = model.OriginalDraftQty,
                    CasePack = model.CasePack,
                    QtyCasePack = model.QtyCasePack,
                    CasePerPallet = model.CasePerPallet,
                    NumberOfPallets = model.NumberOfPallets,
                    CaseRate = model.CaseRate,
                    Weight = model.Weight,
                    CartonCBMRule = model.CartonCBMRule,
                    CartonCBMRuleId = model.CartonCBMRule?.Id,
                    CaseUnitOfMeasures = model.CaseUnitOfMeasures,
                    Rate = model.Rate ?? 0,
                    ActualCost = model.ActualCost ?? 0,
                    ExpenseActualCostByLinkedDocuments = model.ExpenseActualCostByLinkedDocuments,
                    ActualCostManuallyEntered = model.ActualCostManuallyEntered,
                    AvailableQty = model.AvailableQty,
                    RealAvailableQty = model.RealAvailableQty,
                    NonAvailableQty = model.NonAvailableQty,
                    Tax = model.Tax,
                    IsDropShip = model.IsDropShip,
                    Consignment = model.Consignment,
                    Amount = model.Amount,
                    ShippedQty = model.ShippedQty,
                    PrintedQty = model.PrintedQty,
                    UniqueSystemIdentificator = model.UniqueSystemIdentificator,
                    AllocationType = model.AllocationType,
                    NotReserveAllocationSubType = model.NotReserveAllocationSubType,
                    GroupId = model.GroupId,
                    TaxCode = model.TaxCode,
                    TaxItem = model.TaxItem,
                    InternalUniqueId = model.InternalUniqueId,
                    OrderedInGroup = model.OrderedInGroup,
                    Status = model.Status,
                    SubStatus = model.SubStatus,
                    Index = model.Index,
                    RelatedAssemblyOrderChildItemId = model.RelatedAssemblyOrderChildItemId,
                    UnitOfMeasure = model.UnitOfMeasure,
                    Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                    PriceLevelType = model.PriceLevelType,
                    DiscountAmount = model.DiscountAmount,
                    DiscountRate = model.DiscountRate,
                    DiscountAppliedToGroup = model.DiscountAppliedToGroup,
                    DiscountTaxable = model.DiscountTaxable,
                    CanCreatePoRequest = model.CanCreatePoRequest,
                    IsProcessed = model.IsProcessed,
                    HasPo = model.HasPo,
                    HasPickOrders = model.HasPickOrders,
                    OrderItemGroupMode = model.OrderItemGroupMode,
                    Brands = model.Brands,
                    Categories = model.Categories,
                    IsExpenseItem = model.IsExpenseItem,
                    IsPickUpItem = model.IsPickUpItem,
                    HasExpenses = model.HasExpenses,
                    PointOfSaleProcessingActionType = model.PointOfSaleProcessingActionType,
                    AllocationWarehouseId = model.Warehouse?.Id ?? model.AllocationWarehouseId,
                    RequestDelivery = model.RequestDelivery,
                    ExpenseAllocations = model.ExpenseAllocations,
                    LandedOrderLinkedToDocuments = model.LandedOrderLinkedToDocuments,
                    Descriptions = model.Descriptions?.Select(c =>
                    {
                        // Each description is stamped with the line's IsCustomerDescriptionSet
                        // flag, not its own, so every description on one line carries the same
                        // value.
                        return Map(c, model.IsCustomerDescriptionSet);
                    }).ToArray(),
                    InStockReservationInfo = model.InStockReservationInfo,
                    PurchaseOrderReservationInfo = model.PurchaseOrderReservationInfo,
                    ProductionLineRequestReservationInfo = model.ProductionLineRequestReservationInfo,
                    TransferRequestReservationInfo = model.TransferRequestReservationInfo,
                    LinkToCustomer = model.LinkToCustomer,
                    Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
                    GiftCards = model.GiftCards,
                    RatePerPiece = model.RatePerPiece,
                    PiecesQty = model.PiecesQty,
                    PiecesPerUnit = model.PiecesPerUnit,
                    IsDamaged = model.IsDamaged,
                    NotFoundReplacedToMisc = model.NotFoundReplacedToMisc,
                    DamagedItems = model.DamagedItems,
                    ItemGroupItemId = model.ItemGroupItemId,
                    HasLinkedFreightBill = model.HasLinkedFreightBill,
                    EstTimeOfArrival = model.EstTimeOfArrival,
                    IncludeInPDF = model.IncludeInPDF,
                    IncludeInSOTotal = model.IncludeInSOTotal,
                    LinkedToItemId = model.LinkedToItemId,
                    AddIntoExistingPurchaseOrder = model.AddIntoExistingPurchaseOrder,
                    VoidQty = model.VoidQty,
                    IsSubtotal = model.IsSubtotal,
                    SubtotalDescription = model.SubtotalDescription,
                    SubtotalAmount = model.SubtotalAmount,
                    InvoicedQty = model.InvoicedQty,
                    NegativeInventorySubStatus = model.NegativeInventorySubStatus,
                    ApprovedCostFromVendorQuote = model.ApprovedCostFromVendorQuote,
                    CustomData = model.CustomData,
                    MarginPercent = model.MarginPercent,
                    DimensionsGroup = model.DimensionsGroup,
                    IsDimensionGroupItem = model.IsDimensionGroupItem,
                    EstimatedCost = model.EstimatedCost,
                    EstimatedExpenseAmount = model.EstimatedExpenseAmount,
                    UseEstimatedCostOnPo = model.UseEstimatedCostOnPo,
                    SplitShipQTY = model.SplitShipQTY,
                    SplitShipQTYByCase = model.SplitShipQTYByCase,
                    DynamicDictionaryArea = model.DynamicDictionaryArea,
                    AllocatedLots = model.AllocatedLots,
                };

                // Kept outside the initializer so the status is only read for linked lines; an
                // unlinked line leaves the DTO's status at its default.
                if (model.RelatedAssemblyOrderChildItemId != null)
                {
                    // Precondition: a line linked to an assembly order child item must carry its
                    // status too, because .Value throws InvalidOperationException when
                    // RelatedAssemblyOrderChildItemStatus is null while the id is set.
                    contract.RelatedAssemblyOrderChildItemStatus = model.RelatedAssemblyOrderChildItemStatus.Value;
                }

                // Child items are mapped by calling this method again, so nesting of any depth is
                // handled. An empty or null child list leaves ChildItems unset rather than empty.
                if (model.ChildItems?.Count > 0)
                {
                    // The recursive call returns a new List, which ToArray turns into the array
                    // stored on the parent; each child is converted with the same defaults and
                    // rules as a top-level line.
                    contract.ChildItems = Map(model.ChildItems).ToArray();
                }

                // Requirements travel to the server as ids only, not as whole objects.
                if (model.Requirements?.Count > 0)
                {
                    // Requirements without an id are dropped, so RequirementIds may be shorter
                    // than Requirements. When there are no requirements the field stays unset.
                    contract.RequirementsIds = model.Requirements
                        .Where(x => x.Id.HasValue)
                        .Select(x => x.Id!.Value)
                        .ToArray();
                }

                // Added only after the optional fields below the initializer have been set, so the
                // stored DTO is complete.
                result.Add(contract);
            }

            // Result order matches input order, so entry i belongs to models[i]; child lines sit
            // inside their parent's DTO rather than in this list.
            return result;
        }

        /// <summary>
        /// Builds an outgoing description with EntityType fixed to SaleOrderItem and Text sent as
        /// Description; IsCustomerDescriptionSet comes from the caller, which the line mapping
        /// takes from the line rather than from the description.
        /// </summary>
        public OrderDescriptionDto Map(OrderDescriptionModel model, bool isCustomerDescriptionSet)
        {
            return new OrderDescriptionDto
            {
                Description = model.Text,
                Id = model.Id,
                DescriptionType = model.DescriptionType,
                EntityType = BusinessObjectType.SaleOrderItem,
                IsCustomerDescriptionSet = isCustomerDescriptionSet,
                ShowAsDefault = model.ShowAsDefault,
                Bold = model.Bold,
                Italic = model.Italic,
                Underlined = model.Underlined
            };
        }

        /// <summary>
        /// Converts lines from the server into models, one for each contract and in the same order.
        /// contracts must not be null.
        /// </summary>
        public List<SaleOrderItemModel> Map(IList<SaleOrderItemDto> contracts)
        {
            // Filled in input order; unlike the outgoing direction, no ?? 0 defaults are applied,
            // so quantities and rates pass through as the server sent them.
            var result = new List<SaleOrderItemModel>();

            foreach (var contract in contracts)
            {
                // Id.Value requires every incoming line to have an id; a null id throws
                // InvalidOperationException. OriginalRate starts equal to Rate, Qty comes from
                // Ordered and OriginalDraftQty from OriginalQty. Descriptions use the one-argument
                // Map, so each keeps its own IsCustomerDescriptionSet. Notes and Tags always
                // become ObservableCollections, empty when the server sent none, and
                // LinkedDocuments is an empty list rather than null; a null entry inside
                // LinkedDocuments becomes a null element through MapNameModel.
                var item = new SaleOrderItemModel
                {
                    Id = contract.Id.Value,
                    SaleOrderId = contract.SaleOrderId,
                    Item = contract.Item,
                    Descriptions = contract.Descriptions?.Select(Map).ToList(),
                    Qty = contract.Ordered,
                    OriginalDraftQty = contract.OriginalQty,
                    CasePack = contract.CasePack,
                    QtyCasePack = contract.QtyCasePack,
                    CasePerPallet = contract.CasePerPallet,
                    NumberOfPallets = contract.NumberOfPallets,
                    AllocationWarehouseId = contract.AllocationWarehouseId,
                    CaseRate = contract.CaseRate,
                    Weight = contract.Weight,
                    CartonCBMRule = contract.CartonCBMRule,
                    CaseUnitOfMeasures = contract.CaseUnitOfMeasures,
                    InvoicedQty = contract.InvoicedQty,
                    RealAvailableQty = contract.RealAvailableQty,
                    Rate = contract.Rate,
                    OriginalRate = contract.Rate,
                    AvailableQty = contract.AvailableQty,
                    NonAvailableQty = contract.NonAvailableQty,
                    ItemCost = contract.ItemCost,
                    Tax = contract.Tax,
                    TaxCode = contract.TaxCode,
                    TaxItem = contract.TaxItem,
                    UniqueSystemIdentificator = contract.UniqueSystemIdentificator,
                    Amount = contract.Amount,
                    IsDropShip = contract.IsDropShip,
                    VoidedByPurchaseOrderItem = contract.VoidedByPurchaseOrderItem,
                    ShippedQty = contract.ShippedQty,
                    CancelledQty = contract.CancelledQty,
                    PrintedQty = contract.PrintedQty,
                    Consignment = contract.Consignment,
                    Status = contract.Status,
                    SubStatus = contract.SubStatus,
                    InternalUniqueId = contract.InternalUniqueId,
                    AllocationType = contract.AllocationType,
                    NotReserveAllocationSubType = contract.NotReserveAllocationSubType,
                    NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
                    GroupId = contract.GroupId,
                    OrderedInGroup = contract.OrderedInGroup,
                    ExpenseStatus = contract.ExpenseStatus,
                    UnitOfMeasure = contract.UnitOfMeasure,
                    PriceLevelType = contract.PriceLevelType,
                    CanDeleteItem = contract.CanDeleteItem,
                    CanVoidItem = contract.CanVoidItem,
                    CanRejectItem = contract.CanRejectItem,
                    CanChange = contract.CanChange,
                    CanChangeQty = contract.CanChangeQty,
                    CanChangeRate = contract.CanChangeRate,
                    Index = contract.Index,
                    RelatedAssemblyOrderChildItemId = contract.RelatedAssemblyOrderChildItemId,
                    HasLinkedQuotes = contract.HasLinkedQuotes,
                    IsProcessed = contract.IsProcessed,
                    OpenUserTasksCount = contract.OpenUserTasksCount,
                    DiscountAmount = contract.DiscountAmount,
                    DiscountRate = contract.DiscountRate,
                    DiscountAppliedToGroup = contract.DiscountAppliedToGroup,
                    DiscountTaxable = contract.DiscountTaxable,
                    CanCreatePoRequest = contract.CanCreatePoRequest,
                    HasPo = contract.HasPo,
                    HasPickOrders = contract.HasPickOrders,
                    OrderItemGroupMode = contract.OrderItemGroupMode,
                    Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?
                        .Select(x => _orderNoteMapper.Map(x, BusinessObjectType.SaleOrderItem)) ?? new List<OrderNoteModel>()),
                    LinkedDocuments = contract.LinkedDocuments?.Select(MapNameModel).ToList() ?? new List<NameModel>(),
                    Brands = contract.Brands,
                    Categories = contract.Categories,
                    IsExpenseItem = contract.IsExpenseItem,
                    IsPickUpItem = contract.IsPickUpItem,
                    IsAssemblyItemChild = contract.IsAssemblyItemChild,
                    HasExpenses = contract.HasExpenses,
                    ActualCost = contract.ActualCost,
                    ExpenseActualCostByLinkedDocuments = contract.ExpenseActualCostByLinkedDocuments,
                    RequestDelivery = contract.RequestDelivery,
                    ActualCostManuallyEntered = contract.ActualCostManuallyEntered,
                    ExpenseAllocations = contract.ExpenseAllocations,
                    LandedOrderLinkedToDocuments = contract.LandedOrderLinkedToDocuments,
                    InStockReservationInfo = contract.InStockReservationInfo,
                    TransferRequestReservationInfo = contract.TransferRequestReservationInfo,
                    PurchaseOrderReservationInfo = contract.PurchaseOrderReservationInfo,
                    ProductionLineRequestReservationInfo = contract.ProductionLineRequestReservationInfo,
                    Tags = new ObservableCollection<TagModel>(contract.Tags?.Select(_orderTagMapper.Map) ?? new List<TagModel>()),
                    PointOfSaleProcessingActionType = contract.PointOfSaleProcessingActionType,
                    GiftCards = contract.GiftCards,
                    RatePerPiece = contract.RatePerPiece,
                    IsDamaged = contract.IsDamaged,
                    PiecesQty = contract.PiecesQty,
                    HasLinkedFreightBill = contract.HasLinkedFreightBill,
                    HasAssemblyOrderItem = contract.HasAssemblyOrderItem,
                    EstTimeOfArrival = contract.EstTimeOfArrival,
                    SaleGiftCardOrderItem = contract.SaleGiftCardOrderItem,
                    IncludeInPDF = contract.IncludeInPDF,
                    IncludeInSOTotal = contract.IncludeInSOTotal,
                    AddIntoExistingPurchaseOrder = contract.AddIntoExistingPurchaseOrder,
                    LinkedToItemId = contract.LinkedToItemId,
                    Pallets = contract.Pallets,
                    IsSubtotal = contract.IsSubtotal,
                    SubtotalDescription = contract.SubtotalDescription,
                    SubtotalAmount = contract.SubtotalAmount,
                    ApprovedCostFromVendorQuote = contract.ApprovedCostFromVendorQuote,
                    CustomData = contract.CustomData,
                    MarginPercent = contract.MarginPercent,
                    DimensionsGroup = contract.DimensionsGroup,
                    IsDimensionGroupItem = contract.IsDimensionGroupItem,
                    EstimatedCost = contract.EstimatedCost,
                    EstimatedExpenseAmount = contract.EstimatedExpenseAmount,
                    UseEstimatedCostOnPo = contract.UseEstimatedCostOnPo,
                    HasOpenInvoices = contract.HasOpenInvoices,
                    RemainingShipOrderItemQty = contract.RemainingShipOrderItemQty,
                    ScheduledShipOrderItemQty = contract.ScheduledShipOrderItemQty,
                    DynamicDictionaryArea = contract.DynamicDictionaryArea,
                    AllocatedLots = contract.AllocatedLots,
                    AttentionNeededReason = contract.AttentionNeededReason,
                    AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
                    AttentionNeededUserName = contract.AttentionNeededUserName
                };

                // RelatedAssemblyOrderChildItemId was copied in the initializer, so this check
                // reads the new model's value, which equals the contract's.
                if (item.RelatedAssemblyOrderChildItemId != null)
                {
                    // Copied only for lines linked to an assembly order child item; unlinked lines
                    // keep the model's default status.
                    item.RelatedAssemblyOrderChildItemStatus = contract.RelatedAssemblyOrderChildItemStatus;
                }

                // A SplitQuantity line coming back from the server is shown as a transfer.
                // Consignment is checked first, so a line that is both consignment and drop ship
                // becomes TransferConsignment. A split line that is neither keeps SplitQuantity.
                if (item.Status == SaleOrderItemStatus.SplitQuantity)
                {
                    // Example: a SplitQuantity line with Consignment false and IsDropShip true
                    // becomes TransferToDropShip.
                    if (item.Consignment)
                    {
                        item.Status = SaleOrderItemStatus.TransferConsignment;
                    }
                    else if (item.IsDropShip)
                    {
                        item.Status = SaleOrderItemStatus.TransferToDropShip;
                    }
                }

                // By this point any status adjustment has been made, so the list holds the status
                // meant for display rather than a converted SplitQuantity.
                result.Add(item);
            }

            // One model per contract, in the same order as the input list.
            return result;
        }

        /// <summary>
        /// Converts profit-and-loss rows from the server; a null list gives an empty list rather
        /// than throwing.
        /// </summary>
        public List<SaleOrderProfitAndLossItemModel> Map(IList<SaleOrderProfitAndLossItemDto> contracts)
        {
            // Returns a fresh empty list instead of null, so callers can enumerate the result
            // without checking.
            if (contracts == null)
            {
                return new List<SaleOrderProfitAndLossItemModel>();
            }

            var result = new List<SaleOrderProfitAndLossItemModel>();

            foreach (var contract in contracts)
            {
                // The explicit cast to long throws InvalidOperationException if Id is a nullable
                // value that is empty. Descriptions go through the one-argument Map, notes through
                // the note mapper tagged SaleOrderItem (an empty collection when absent), and
                // ActualCostDocuments is copied into a new list, or an empty one when null.
                // OtherExpenses comes from the Map overload that matches the type of
                // LinkedExpenses.
                var item = new SaleOrderProfitAndLossItemModel
                {
                    Id = (long)contract.Id,
                    Item = contract.Item,
                    Qty = contract.Qty,
                    Descriptions = contract.Descriptions?.Select(Map).ToList(),
                    Brands = contract.Brands,
                    CustomData = contract.CustomData,
                    UnitOfMeasure = contract.UnitOfMeasure,
                    SaleOrderItemStatus = contract.SaleOrderItemStatus,
                    EstimateCost = contract.EstimateCost,
                    EstimatedExpenseAmount = contract.EstimatedExpenseAmount,
                    UseEstimatedCostOnPo = contract.UseEstimatedCostOnPo,
                    ActualCost = contract.ActualCost,
                    EstimateLabor = contract.EstimateLabor,
                    ActualLabor = contract.ActualLabor,
                    LandedCostLinkedToOrderItemDocument = contract.LandedCostLinkedToOrderItemDocument,
                    TotalLinkExpense = contract.TotalLinkExpense,
                    Commission = contract.Commission,
                    SalePrice = contract.SalePrice,
                    DiscountRate = contract.DiscountRate,
                    TotalSalePrice = contract.TotalSalePrice,
                    AllocationType = contract.AllocationType,
                    ApprovedCostFromVendorQuote = contract.ApprovedCostFromVendorQuote,
                    Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?
                        .Select(x => _orderNoteMapper.Map(x, BusinessObjectType.SaleOrderItem)) ?? new List<OrderNoteModel>()),
                    ActualCostDocuments = contract.ActualCostDocuments?.ToList() ?? new List<ActualCostDocumentModel>(),
                    OtherExpenses = Map(contract.LinkedExpenses),
                    IsProcessed = contract.IsProcessed,
                    NotReserveAllocationSubType = contract.NotReserveAllocationSubType,
                    NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
                    ChannelName = contract.ChannelName,
                    IsPartiallySubStatusShipped = contract.IsPartiallySubStatusShipped,
                    PiecesQty = contract.PiecesQty,
                    RatePerPiece = contract.RatePerPiece,
                    GroupId = contract.GroupId,
                    OrderItemGroupMode = contract.OrderItemGroupMode,
                    OrderedInGroup = contract.OrderedInGroup
                };

                // Each row is added once, after all of its nested collections have been converted.
                result.Add(item);
            }

            // Rows keep input order, so entry i belongs to contracts[i].
            return result;
        }

        /// <summary>
        /// Reverse of the profit-and-loss mapping; a null list gives an empty list.
        /// </summary>
        public List<SaleOrderProfitAndLossItemDto> MapToDto(IList<SaleOrderProfitAndLossItemModel> models)
        {
            // This guard also ends the recursion through OtherExpenses below: a row whose
            // OtherExpenses is null gets an empty LinkedExpenses list rather than null.
            if (models == null)
            {
                return new List<SaleOrderProfitAndLossItemDto>();
            }

            var result = new List<SaleOrderProfitAndLossItemDto>();

            foreach (var model in models)
            {
                // Descriptions use MapDescription, so IsCustomerDescriptionSet stays at its
                // default; notes use the private Map, which fixes EntityType to SaleOrderItem; an
                // absent Notes or ActualCostDocuments list becomes an empty list. LinkedExpenses
                // is built by calling this method again on OtherExpenses, so expense rows nested
                // to any depth are converted.
                var item = new SaleOrderProfitAndLossItemDto
                {
                    Id = (long)model.Id,
                    Item = model.Item,
                    Qty = model.Qty,
                    Descriptions = model.Descriptions?.Select(MapDescription).ToList(),
                    Brands = model.Brands,
                    CustomData = model.CustomData,
                    UnitOfMeasure = model.UnitOfMeasure,
                    SaleOrderItemStatus = model.SaleOrderItemStatus,
                    EstimateCost = model.EstimateCost,
                    EstimatedExpenseAmount = model.EstimatedExpenseAmount,
                    UseEstimatedCostOnPo = model.UseEstimatedCostOnPo,
                    ActualCost = model.ActualCost,
                    EstimateLabor = model.EstimateLabor,
                    ActualLabor = model.ActualLabor,
                    LandedCostLinkedToOrderItemDocument = model.LandedCostLinkedToOrderItemDocument,
                    TotalLinkExpense = model.TotalLinkExpense,
                    Commission = model.Commission,
                    SalePrice = model.SalePrice,
                    DiscountRate = model.DiscountRate,
                    AllocationType = model.AllocationType,
                    ApprovedCostFromVendorQuote = model.ApprovedCostFromVendorQuote,
                    Notes = model.Notes?.Select(Map).ToList() ?? new List<OrderNoteDto>(),
                    ActualCostDocuments = model.ActualCostDocuments?.ToList() ?? new List<ActualCostDocumentModel>(),
                    LinkedExpenses = MapToDto(model.OtherExpenses),
                    GroupId = model.GroupId,
                    OrderItemGroupMode = model.OrderItemGroupMode,
                    OrderedInGroup = model.OrderedInGroup
                };

                result.Add(item);
            }

            // One DTO per model, in input order, with nested expenses held inside their parent
            // row.
            return result;
        }

        /// <summary>
        /// Notes are always sent with the SaleOrderItem entity type, whatever the model holds.
        /// </summary>
        private OrderNoteDto Map(OrderNoteModel model)
        {
            // Only these seven fields are sent: six are copied from the model and EntityType is
            // set here.
            return new OrderNoteDto
            {
                Text = model.Text,
                Id = model.Id,
                NoteReferenceType = model.NoteReferenceType,
                Internal = model.Internal,
                ToCustomer = model.ToCustomer,
                ToVendor = model.ToVendor,
                EntityType = BusinessObjectType.SaleOrderItem
            };
        }

        /// <summary>
        /// Same as the two-argument description mapping, but IsCustomerDescriptionSet is left at
        /// its default.
        /// </summary>
        public OrderDescriptionDto MapDescription(OrderDescriptionModel model)
        {
            // Used for profit-and-loss descriptions; Text becomes Description and EntityType is
            // fixed to SaleOrderItem, as in the two-argument overload.
            return new OrderDescriptionDto
            {
                Description = model.Text,
                Id = model.Id,
                DescriptionType = model.DescriptionType,
                EntityType = BusinessObjectType.SaleOrderItem,
                ShowAsDefault = model.ShowAsDefault,
                Bold = model.Bold,
                Italic = model.Italic,
                Underlined = model.Underlined
            };
        }

        /// <summary>
        /// Maps a description from the server. EntityType is kept as Type, so descriptions stay
        /// tied to the kind of object they came from.
        /// </summary>
        public OrderDescriptionModel Map(OrderDescriptionDto model)
        {
            // Inverse of the outgoing description mappings: Description becomes Text, and
            // IsCustomerDescriptionSet is taken from each description itself rather than from its
            // line.
            return new OrderDescriptionModel
            {
                Text = model.Description,
                Id = model.Id,
                DescriptionType = model.DescriptionType,
                Type = model.EntityType,
                IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
                ShowAsDefault = model.ShowAsDefault,
                Bold = model.Bold,
                Italic = model.Italic,
                Underlined = model.Underlined
            };
        }

        /// <summary>
        /// models must not be null; order and count are kept.
        /// </summary>
        public List<ShortSaleOrderItemTypeDto> Map(IList<ShortSaleOrderItemTypeModel> models)
        {
            // Select(Map) resolves to the single ShortSaleOrderItemTypeModel overload below
            // because that is the element type; an empty list gives an empty result.
            return models.Select(Map).ToList();
        }

        public ShortSaleOrderItemTypeDto Map(ShortSaleOrderItemTypeModel model)
        {
            // A flat copy of ten fields with no defaults or checks; a null model throws
            // NullReferenceException on the first member access.
            return new ShortSaleOrderItemTypeDto
            {
                ItemId = model.ItemId,
                SaleOrderId = model.SaleOrderId,
                SaleOrderItemId = model.SaleOrderItemId,
                Ordered = model.Ordered,
                IncreasedQty = model.IncreasedQty,
                UnitOfMeasureId = model.UnitOfMeasureId,
                UniqueId = model.UniqueId,
                AllocationType = model.AllocationType,
                IsDropShip = model.IsDropShip,
                IsProcessed = model.IsProcessed
            };
        }

        /// <summary>
        /// Returns null for a null entry so a bad link does not stop the whole line from mapping.
        /// </summary>
        public NameModel? MapNameModel(NameDto dto)
        {
            // With this guard, LinkedDocuments holds a null element for each null entry instead of
            // failing, so code reading that list has to allow for nulls.
            if (dto == null)
            {
                return null;
            }

            // NameModel builds itself from the whole DTO through its constructor; no fields are
            // picked out here.
            return new NameModel(dto);
        }

        /// <summary>
        /// Converts stock allocation details for each line, keeping order. contracts must not be
        /// null, and nested lists are passed on as they are.
        /// </summary>
        public List<SaleOrderItemAllocationModel> Map(IList<SaleOrderItemAllocationInfoDto> contracts)
        {
            // Gains one model per contract, so an empty input gives an empty result.
            var result = new List<SaleOrderItemAllocationModel>();

            foreach (var contract in contracts)
            {
                // All fields are copied one to one; stock figures such as QuantityOnHand,
                // QuantityOnHandWithoutNegative and the Summary totals arrive already computed and
                // are not adjusted here.
                var item = new SaleOrderItemAllocationModel
                {
                    Id = contract.Id,
                    SaleOrderItemId = contract.SaleOrderItemId,
                    ItemType = contract.ItemType,
                    ItemAvgCost = contract.ItemAvgCost,
                    ItemName = contract.ItemName,
                    IncreasedQty = contract.IncreasedQty,
                    PickedQty = contract.PickedQty,
                    CanReserved = contract.CanReserved,
                    CanAllocateAndReserved = contract.CanAllocateAndReserved,
                    UnitOfMeasureName = contract.UnitOfMeasureName,
                    DontAllowPurchases = contract.DontAllowPurchases,
                    CanUnreserveOnIncrease = contract.CanUnreserveOnIncrease,
                    UniqueId = contract.UniqueId,
                    AllocationType = contract.AllocationType,
                    QuantityOnHand = contract.QuantityOnHand,
                    QuantityOnHandWithoutNegative = contract.QuantityOnHandWithoutNegative,
                    QuantityOnSaleOrder = contract.QuantityOnSaleOrder,
                    ShippingAvailableQty = contract.ShippingAvailableQty,
                    DamagedQty = contract.DamagedQty,
                    QuantityOnPurchaseOrders = contract.QuantityOnPurchaseOrders,
                    QuantityReserved = contract.QuantityReserved,
                    QuantityIncoming = contract.QuantityIncoming,
                    QuantityOnShipOrders = contract.QuantityOnShipOrders,
                    QuantityOnShipped = contract.QuantityOnShipped,
                    QuantityOnBackOrder = contract.QuantityOnBackOrder,
                    SummaryOrdered = contract.SummaryOrdered,
                    SummaryAllocated = contract.SummaryAllocated,
                    SummaryExistingPO = contract.SummaryExistingPO,
                    SummaryNewPO = contract.SummaryNewPO,
                    DefaultLocation = contract.DefaultLocation,
                    LotNumberedItem = contract.LotNumberedItem,
                    InStockItems = contract.InStockItems,
                    InStockDamagedItems = contract.InStockDamagedItems,
                    PurchaseOrderItems = contract.PurchaseOrderItems,
                    OtherStoresStockItems = contract.OtherStoresStockItems,
                    AddIntoExistingPurchaseOrders = contract.AddIntoExistingPurchaseOrders,
                    ProductionLineRequestItems = contract.ProductionLineRequestItems,
                    LineProduction = contract.LineProduction,
                    PreventPurchaseOrderRequests = contract.PreventPurchaseOrderRequests,
                    AllocationLifecycle = contract.AllocationLifecycle
                };

                result.Add(item);
            }

            // Order matches the input, so entry i describes contracts[i].
            return result;
        }

        /// <summary>
        /// Converts unit-of-measure pricing and quantities for one line; values are taken without
        /// conversion.
        /// </summary>
        public SaleOrderItemUomModel Map(UomSaleItem dto)
        {
            // Sixteen fields are copied field for field, including the A, B, C and custom sales
            // prices, with no unit conversion or rounding; a null dto throws
            // NullReferenceException.
            return new SaleOrderItemUomModel
            {
                Rate = dto.Rate,
                ItemCost =  dto.ItemCost,
                AvgCost = dto.AvgCost,
                ListCost = dto.ListCost,
                SalesPriceA = dto.SalesPriceA,
                SalesPriceB = dto.SalesPriceB,
                SalesPriceC = dto.SalesPriceC,
                SalesPriceCustom = dto.SalesPriceCustom,
                InStockQty = dto.InStockQty,
                IncomingPoQty = dto.IncomingPoQty,
                Weight = dto.Weight,
                Ordered = dto.Ordered,
                Shipped = dto.Shipped,
                OriginalQty = dto.OriginalQty,
                InvoiceQty = dto.InvoiceQty,
                PriceLevelRates = dto.PriceLevelRates
            };
        }

        /// <summary>
        /// Steps is read without a null check, so a save model must always carry a step list, even
        /// an empty one. RequirementIds may be null and stays null.
        /// </summary>
        public ResolvedRequirementConfigurationModel Map(ResolvedRequirementConfigurationSaveModel model)
        {
            // Steps.Select(Map) reaches the step overload below, giving one step model per save
            // step in the same order. RequirementIds and Steps become new arrays, so adding or
            // removing entries in the save model's collections later does not change the result's
            // arrays.
            return new ResolvedRequirementConfigurationModel()
            {
                CustomerId = model.CustomerId,
                ItemSetId = model.ItemSetId,
                ItemConfigurationId = model.ItemConfigurationId,
                OrderId = model.OrderId,
                RequirementIds = model.RequirementIds?.ToArray(),
                Steps = model.Steps.Select(Map).ToArray(),
                SkipBom = model.SkipBom,
            };
        }

        /// <summary>
        /// GeneralStepId becomes the step's Id. Array-type selections copy into new arrays when
        /// present and stay null when absent.
        /// </summary>
        public ResolvedRequirementConfigurationStepModel Map(ResolvedRequirementConfigurationStepSaveModel model)
        {
            // ManualStyleModels, EnumStyleModels and AutoResolveStepBy are assigned directly,
            // unlike the other selections, which are turned into new arrays.
            return new ResolvedRequirementConfigurationStepModel()
            {
                Id = model.GeneralStepId,
                ItemSetId = model.ItemSetId,
                SubstitutedItems = model.SubstitutedItems?.ToArray(),
                RelatedItems = model.RelatedItems?.ToArray(),
                ItemVariations = model.ItemVariations?.ToArray(),
                ResolvedDimensionValues = model.ResolvedDimensionValues?.ToArray(),
                ResolvedStepIds = model.ResolvedStepIds?.ToArray(),
                ManualStyleModels = model.ManualStyleModels,
                AutoResolveStepBy = model.AutoResolveStepBy,
                EnumStyleModels = model.EnumStyleModels
            };
        }
    }
}
