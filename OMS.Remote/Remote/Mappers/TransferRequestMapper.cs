/*
 * Converts transfer orders between three shapes: a remote DTO into the editable domain model, that
 * model back into a DTO, and the model into the save contract. Line items go through the matching
 * MapItem overload or MapItemContract, notes go through OrderNoteMapper, and the creator goes
 * through UserMapper. The class keeps no state beyond those two injected mappers, so calls can be
 * made in any order.
 */
using System.Linq;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.TransferOrder.Contracts.Save;
using OMS.Models.Shared.TransferOrder.Edit;

namespace OMS.Remote.Mappers
{
    public class TransferRequestMapper
    {
        /// <summary>
        /// Converts notes in both directions; Map(dto) also tells it that the notes belong to a
        /// transfer order.
        /// </summary>
        private readonly OrderNoteMapper _noteMapper;
        private readonly UserMapper _userMapper;

        public TransferRequestMapper(OrderNoteMapper noteMapper, UserMapper userMapper)
        {
            _noteMapper = noteMapper;
            _userMapper = userMapper;
        }

        /// <summary>
        /// Builds the contract used to save an order, turning warehouses, zone, unit and carton
        /// rule into ids. RequestDate and both warehouse ids must have values, or .Value throws
        /// InvalidOperationException. Items must not be null, or Select throws
        /// ArgumentNullException. Notes and ShippingZone may be null and come out as null.
        /// </summary>
        public SaveTransferOrderContract MapContract(TransferOrderModel model)
        {
            var result = new SaveTransferOrderContract
            {
                Id = model.Id,
                RequestDate = model.RequestDate!.Value,
                ReceiveDate = model.ReceiveDate,
            };

            result.WarehouseFromId = model.WarehouseFrom.Id!.Value;
            result.WarehouseToId = model.WarehouseTo.Id!.Value;
            result.Status = model.Status;
            result.RefNumber = model.RefNumber;
            // Each item goes through MapItemContract, which also needs Item.Id and Qty to be set.
            result.Items = model.Items!.Select(MapItemContract).ToList();
            result.Notes = model.Notes?.Select(_noteMapper.Map).ToList();
            result.ShippingZoneId = model.ShippingZone?.Id;

            return result;
        }

        /// <summary>
        /// Rebuilds the domain model from a remote DTO. Warehouses, shipping zone and status values
        /// are assigned directly, while the creator is converted by UserMapper. dto.Items must not
        /// be null; Notes is optional.
        /// </summary>
        public TransferOrderModel Map(TransferOrderDto dto)
        {
            var model = new TransferOrderModel
            {
                Id = dto.Id,
                IsNew = dto.IsNew,
                Number = dto.Number,
                Barcode = dto.Barcode,
                ReceiveDate = dto.ReceiveDate,
                RefNumber = dto.RefNumber,
                RequestDate = dto.RequestDate,
                Status = dto.Status,
                SubStatus = dto.SubStatus,
                ReceiveStatus = dto.ReceiveStatus,
                NegativeInventorySubStatus = dto.NegativeInventorySubStatus,
                WarehouseFrom = dto.WarehouseFrom,
                WarehouseTo = dto.WarehouseTo,
                CreatedBy = _userMapper.Map(dto.CreatedBy),
                HasOpenPickOrders = dto.HasOpenPickOrders,
                PickedStatus = dto.PickedStatus,
                ShippingZone = dto.ShippingZone,
                IsDeleted = dto.IsDeleted,
                Items = dto.Items.Select(MapItem).ToList()
            };

            // Notes are replaced only when the DTO has them. Each note is tagged as a
            // TransferOrder note and wrapped in an ObservableCollection, so later additions raise
            // change notifications.
            if (dto.Notes != null)
            {
                var notes = dto.Notes.Select(x => _noteMapper.Map(x, Shared.Common.Enums.BusinessObjectType.TransferOrder)).ToList();
                model.Notes = new System.Collections.ObjectModel.ObservableCollection<Domain.Models.Note.OrderNoteModel>(notes);
            }

            return model;
        }

        /// <summary>
        /// Reverse of Map(dto), used to send an order to the remote side. Unlike the forward
        /// direction, it does not carry ReceiveStatus, CreatedBy, ShippingZone or IsDeleted.
        /// </summary>
        public TransferOrderDto Map(TransferOrderModel model, bool mapItem = true)
        {
            var dto = new TransferOrderDto
            {
                Id = model.Id,
                IsNew = model.IsNew,
                Number = model.Number,
                Barcode = model.Barcode,
                ReceiveDate = model.ReceiveDate,
                RefNumber = model.RefNumber,
                RequestDate = model.RequestDate,
                Status = model.Status,
                SubStatus = model.SubStatus,
                NegativeInventorySubStatus = model.NegativeInventorySubStatus,
                WarehouseFrom = model.WarehouseFrom,
                WarehouseTo = model.WarehouseTo,
                Notes = model.Notes?.Select(_noteMapper.Map).ToList(),
                HasOpenPickOrders = model.HasOpenPickOrders,
                PickedStatus = model.PickedStatus,
            };

            // When mapItem is false, dto.Items keeps its default, for callers that need only the
            // header fields. When it is true, model.Items must not be null.
            if (mapItem) dto.Items = model.Items.Select(MapItem).ToList();

            return dto;
        }

        /// <summary>
        /// Copies each item field across unchanged. This direction carries PalletReassignments but
        /// not CustomerNames or OriginalQty, while the private reverse overload does the opposite.
        /// </summary>
        public TransferOrderItemDto MapItem(TransferOrderItemModel model)
        {
            return new TransferOrderItemDto
            {
                Id = model.Id,
                Status = model.Status,
                ReceiveStatus = model.ReceiveStatus,
                AvailableQty = model.AvailableQty,
                CartonCBMRule = model.CartonCBMRule,
                CasePack = model.CasePack,
                CasePerPallet = model.CasePerPallet,
                IsProcessed = model.IsProcessed,
                Item = model.Item,
                Index = model.Index,
                NumberOfPallets = model.NumberOfPallets,
                RequestsQty = model.RequestsQty,
                Qty = model.Qty,
                QtyCasePack = model.QtyCasePack,
                ReceivedQty = model.ReceivedQty,
                RequestIds = model.RequestIds,
                ShippedQty = model.ShippedQty,
                TransferOrderId = model.TransferOrderId,
                UnitOfMeasure = model.UnitOfMeasure,
                NegativeInventorySubStatus = model.NegativeInventorySubStatus,
                Pallets = model.Pallets,
                DynamicDictionaryArea = model.DynamicDictionaryArea,
                PalletReassignments = model.PalletReassignments
            };
        }

        /// <summary>
        /// Used by Map(dto). OriginalQty and Qty both take dto.Qty, so a line loaded with Qty 12
        /// starts with OriginalQty 12 as well.
        /// </summary>
        private TransferOrderItemModel MapItem(TransferOrderItemDto dto)
        {
            return new TransferOrderItemModel
            {
                Id = dto.Id,
                Status = dto.Status,
                ReceiveStatus = dto.ReceiveStatus,
                AvailableQty = dto.AvailableQty,
                CartonCBMRule = dto.CartonCBMRule,
                CasePack = dto.CasePack,
                CasePerPallet = dto.CasePerPallet,
                IsProcessed = dto.IsProcessed,
                Item = dto.Item,
                Index = dto.Index,
                NumberOfPallets = dto.NumberOfPallets,
                RequestsQty = dto.RequestsQty,
                OriginalQty = dto.Qty,
                Qty = dto.Qty,
                QtyCasePack = dto.QtyCasePack,
                ReceivedQty = dto.ReceivedQty,
                RequestIds = dto.RequestIds,
                ShippedQty = dto.ShippedQty,
                TransferOrderId = dto.TransferOrderId,
                UnitOfMeasure = dto.UnitOfMeasure,
                NegativeInventorySubStatus = dto.NegativeInventorySubStatus,
                CustomerNames = dto.CustomerNames,
                Pallets = dto.Pallets,
                DynamicDictionaryArea = dto.DynamicDictionaryArea
            };
        }

        /// <summary>
        /// Turns item references into ids. Item, its Id and Qty must be set, or .Value throws. A
        /// null UnitOfMeasure or CartonCBMRule gives a null id. SkipCreatePallets appears only in
        /// this direction.
        /// </summary>
        private SaveTransferOrderItemContract MapItemContract(TransferOrderItemModel model)
        {
            return new SaveTransferOrderItemContract
            {
                Id = model.Id,
                ItemId = model.Item.Id!.Value,
                UnitOfMeasureId = model.UnitOfMeasure?.Id,
                Qty = model.Qty!.Value,
                Index = model.Index,
                CartonCBMRuleId = model.CartonCBMRule?.Id,
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets,
                RequestIds = model.RequestIds,
                DynamicDictionaryArea = model.DynamicDictionaryArea,
                SkipCreatePallets = model.SkipCreatePallets,
                PalletReassignments = model.PalletReassignments
            };
        }
    }
}
