/*
 * Converts assembly orders between service-side DTOs and save contracts and the client-side
 * models, in both directions. Loading goes through Map(AssemblyOrderDto), which builds the order
 * model and then maps each item recursively with its child items, descriptions, notes and
 * production request info. It then stamps every top-level item with the order's warehouse id.
 * Saving goes through Map(AssemblyOrderModel, actions), which turns the model back into a save
 * contract and converts the item tree recursively. Note conversion is delegated to the injected
 * OrderNoteMapper, and allocation parameters and allocation info lists are mapped by their own
 * overloads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.AllocationManager;
using OMS.Models.Shared.AssemblyOrder;
using OMS.Models.Shared.AssemblyOrder.Save;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Remote.Mappers
{
    /// <summary>
    /// Holds no state beyond the injected mappers, so each Map overload builds a new object. The
    /// overload that runs is chosen by the compile-time type of the argument, including inside
    /// Select calls.
    /// </summary>
    public class AssemblyOrderMapper
    {
        private readonly RecentTransactionMapper _recentTransactionMapper;
        /// <summary>
        /// Converts notes both ways. The BusinessObjectType passed on load tells it whether a note
        /// belongs to the order or to an item.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;

        public AssemblyOrderMapper(
            RecentTransactionMapper recentTransactionMapper,
            OrderNoteMapper orderNoteMapper)
        {
            _recentTransactionMapper = recentTransactionMapper;
            _orderNoteMapper = orderNoteMapper;
        }

        /// <summary>
        /// Select resolves to the single-model overload below. Empty input gives an empty list, and
        /// a null list throws from Select.
        /// </summary>
        public List<AssemblyOrderItemAllocationParam> Map(IList<AssemblyOrderItemAllocationParamModel> models)
        {
            return models.Select(Map).ToList();
        }

        public AssemblyOrderItemAllocationParam Map(AssemblyOrderItemAllocationParamModel model)
        {
            return new AssemblyOrderItemAllocationParam
            {
                ItemId = model.ItemId,
                AssemblyOrderItemId = model.AssemblyOrderItemId,
                Ordered = model.Ordered,
                IncreasedQty = model.IncreasedQty,
                UnitOfMeasureId = model.UnitOfMeasureId
            };
        }

        /// <summary>
        /// Copies each allocation info entry into a new model and keeps the input order. A null
        /// list throws when the foreach starts.
        /// </summary>
        public List<AssemblyOrderItemAllocationModel> Map(IList<AssemblyOrderItemAllocationInfoDto> contracts)
        {
            var models = new List<AssemblyOrderItemAllocationModel>();

            foreach (var contract in contracts)
            {
                var model = new AssemblyOrderItemAllocationModel
                {
                    Id = contract.Id,
                    AssemblyOrderItemId = contract.AssemblyOrderItemId,
                    ItemType = contract.ItemType,
                    ItemName = contract.ItemName,
                    CanReserved = contract.CanReserved,
                    CanAllocateAndReserved = contract.CanAllocateAndReserved,
                    UnitOfMeasureName = contract.UnitOfMeasureName,
                    QuantityOnHand = contract.QuantityOnHand,
                    QuantityOnAssemblyOrder = contract.QuantityOnAssemblyOrder,
                    IncreasedQty = contract.IncreasedQty,
                    QuantityOnPurchaseOrders = contract.QuantityOnPurchaseOrders,
                    QuantityReserved = contract.QuantityReserved,
                    QuantityIncoming = contract.QuantityIncoming,
                    SummaryOrdered = contract.SummaryOrdered,
                    SummaryAllocated = contract.SummaryAllocated,
                    SummaryExistingPO = contract.SummaryExistingPO,
                    SummaryNewPO = contract.SummaryNewPO
                };

                models.Add(model);
            }

            return models;
        }

        #region AssemblyOrder Model Mappers

        /// <summary>
        /// Builds the contract sent when saving. Dates go through ToSpecifyKind only when present,
        /// so a missing date stays null. Notes stay null when the model has none, and WarehouseId
        /// is null when no warehouse is selected.
        /// </summary>
        public AssemblyOrderSaveContract Map(AssemblyOrderModel model, List<Models.Shared.ActionModel> actions)
        {
            var saveContract = new AssemblyOrderSaveContract
            {
                Id = model.Id,
                Number = model.Number,
                AssemblyOrderDate = model.AssemblyOrderDate != null ? model.AssemblyOrderDate.Value.ToSpecifyKind() : null,
                DueDate = model.DueDate != null ? model.DueDate.Value.ToSpecifyKind() : null,
                Status = model.Status,
                Bucket = model.Bucket,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                Total = model.Total,
                PickedStatus = model.PickedStatus,
                WarehouseId = model.Warehouse?.Id
            };

            // The action list is attached as given and is not copied or filtered.
            saveContract.Actions = actions;

            var items = new List<AssemblyOrderItemSaveContract>();

            if (model.OrderItems != null)
            {
                foreach (var itemModel in model.OrderItems)
                {
                    items.Add(Map(itemModel));
                }
            }

            // Unlike Notes, OrderItems is always a non-null array, and it is empty when the model
            // has no items.
            saveContract.OrderItems = items.ToArray();

            return saveContract;
        }

        /// <summary>
        /// Builds the editable model from a loaded order. Notes always becomes a non-null
        /// ObservableCollection, empty when the DTO has none. OrderItems stays null when the DTO
        /// carries no items.
        /// </summary>
        public AssemblyOrderModel Map(AssemblyOrderDto contract)
        {
            var model = new AssemblyOrderModel
            {
                Id = contract.Id,
                Number = contract.Number,
                AssemblyOrderDate = contract.AssemblyOrderDate,
                DueDate = contract.DueDate,
                Status = contract.Status,
                Bucket = contract.Bucket,
                IsCustomWorkOrder = contract.IsCustomWorkOrder,
                Total = contract.Total,
                CreateDate = contract.CreateDate,
                LastModifiedDate = contract.LastModifiedDate,
                CreatedByUser = contract.CreatedByUser,
                LastModifiedByUser = contract.LastModifiedByUser,
                PickedStatus = contract.PickedStatus,
                Warehouse = contract.Warehouse,
                Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.AssemblyOrder)).ToList() ?? new List<OrderNoteModel>())
            };

            model.OrderItems = contract.AssemblyOrderItems?.Select(Map).ToList();
            // Only top-level items are stamped here, and their child items keep whatever
            // WarehouseId they had. The DTO's WarehouseId wins and Warehouse.Id is the fallback.
            // For example, a null WarehouseId with Warehouse.Id 5 gives each item 5.
            foreach (var item in model.OrderItems ?? new List<AssemblyOrderItemModel>())
            {
                item.WarehouseId = contract.WarehouseId ?? contract.Warehouse?.Id;
            }

            return model;
        }

        /// <summary>
        /// Maps one item and recurses into its children, so the model tree has the same depth as
        /// the DTO tree. The DTO's Ordered becomes the model's Qty. Notes are tagged as item notes
        /// rather than order notes.
        /// </summary>
        private AssemblyOrderItemModel Map(AssemblyOrderItemDto contract)
        {
            var model = new AssemblyOrderItemModel
            {
                Id = contract.Id,
                GroupId = contract.GroupId,
                Item = contract.Item,
                Description = contract.Description,
                Qty = contract.Ordered,
                UnitOfMeasure = contract.UnitOfMeasure,
                ItemCost = contract.ItemCost,
                Amount = contract.Amount,
                InStockQty = contract.InStockQty,
                AvailableQty = contract.AvailableQty,
                OrderedInGroup = contract.OrderedInGroup,
                Status = contract.Status,
                AllocationType = contract.AllocationType,
                ItemGroupItemId = contract.ItemGroupItemId,
                PickedStatus = contract.PickedStatus,
                Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.AssemblyOrderItem)) ?? new List<OrderNoteModel>()),
                Descriptions = contract.Descriptions?.Select(Map).ToList(),
                ReceivedQty = contract.ReceivedQty,
                ProductionRequestId = contract.ProductionRequestId,
                SourceNumber = contract.SourceNumber
            };

            // Computed from the values just copied. Ordered 10 with 7 available gives 3. Ordered 5
            // with 8 available gives -3, because nothing clamps the result.
            model.NotAvailableQty = model.Qty - model.AvailableQty;

            // Children are appended to the model's own ChildItems collection with no null check,
            // so that collection must already exist when the model is constructed.
            if (contract.ChildItems != null)
            {
                foreach (var childItem in contract.ChildItems)
                {
                    model.ChildItems.Add(Map(childItem));
                }
            }

            // Appended the same way as children, so RequestsInfo must also exist on a new model.
            if (contract.RequestsInfo != null)
            {
                foreach (var info in contract.RequestsInfo)
                {
                    model.RequestsInfo.Add(Map(info));
                }
            }

            return model;
        }

        /// <summary>
        /// Used for item descriptions on load. The DTO's Description becomes Text and EntityType
        /// becomes Type, and the formatting flags are copied as they are.
        /// </summary>
        private OrderDescriptionModel Map(OrderDescriptionDto model)
        {
            return new OrderDescriptionModel
            {
                Text = model.Description,
                Id = model.Id,
                DescriptionType = model.DescriptionType,
                Type = model.EntityType,
                ShowAsDefault = model.ShowAsDefault,
                Bold = model.Bold,
                Italic = model.Italic,
                Underlined = model.Underlined
            };
        }

        /// <summary>
        /// EntityType is always set to AssemblyOrder and ignores the model's Type. This overload is
        /// also used when saving item descriptions, so those are sent with AssemblyOrder as well.
        /// </summary>
        public OrderDescriptionDto Map(OrderDescriptionModel model)
        {
            return new OrderDescriptionDto
            {
                Description = model.Text,
                Id = model.Id,
                DescriptionType = model.DescriptionType,
                EntityType = BusinessObjectType.AssemblyOrder,
                ShowAsDefault = model.ShowAsDefault,
                Bold = model.Bold,
                Italic = model.Italic,
                Underlined = model.Underlined
            };
        }

        /// <summary>
        /// Builds the save contract for one item and recurses into its children. Only ids are sent
        /// for the item and unit of measure, each null when unset. Read-only figures such as
        /// InStockQty, Status and PickedStatus are not included.
        /// </summary>
        private AssemblyOrderItemSaveContract Map(AssemblyOrderItemModel model)
        {
            var saveContract = new AssemblyOrderItemSaveContract
            {
                Id = model.Id,
                ItemId = model.Item?.Id,
                Descriptions = model.Descriptions?.Select(Map).ToArray(),
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                Ordered = model.Qty,
                UnitOfMeasureId = model.UnitOfMeasure?.Id,
                ItemCost = model.ItemCost,
                Amount = model.Amount,
                ItemGroupItemId = model.ItemGroupItemId,
                OrderedInGroup = model.OrderedInGroup,
                AllocationType = model.AllocationType
            };

            var childItems = new List<AssemblyOrderItemSaveContract>();

            if (model.ChildItems != null)
            {
                foreach (var childItemModel in model.ChildItems)
                {
                    childItems.Add(Map(childItemModel));
                }
            }

            // As with the order, ChildItems is always a non-null array, so leaf items send an
            // empty array rather than null.
            saveContract.ChildItems = childItems.ToArray();

            return saveContract;
        }

        #endregion

        #region Related Production Request

        /// <summary>
        /// Used when loading an item's RequestsInfo. It copies the request id and processed
        /// quantity unchanged.
        /// </summary>
        private RelatedProductionRequestsInfoModel Map(RelatedProductionRequestsInfo contract)
        {
            return new RelatedProductionRequestsInfoModel
            {
                RequestId = contract.RequestId,
                ProcessedQty = contract.ProcessedQty
            };
        }

        private RelatedProductionRequestsInfo Map(RelatedProductionRequestsInfoModel model)
        {
            return new RelatedProductionRequestsInfo
            {
                RequestId = model.RequestId,
                ProcessedQty = model.ProcessedQty
            };
        }

        #endregion
    }
}
