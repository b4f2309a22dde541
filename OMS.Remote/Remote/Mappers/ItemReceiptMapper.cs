/*
 * Converts item receipt data between server contracts and client models in both directions. It
 * covers list rows, the full receipt, scan requests, the save contract and the parameters for
 * starting a new receipt. Notes go through the injected OrderNoteMapper and, for deleted receipts
 * only, line items through ItemReceiptItemMapper. Everything else is copied field by field, and
 * reference objects and lists are mostly shared rather than copied. Loading through
 * Map(ItemReceiptDto) builds the billing and shipping addresses with MapAddress and links packing
 * items to their parents. MapToDto and Map(ItemReceiptModel, bool) send those addresses back as
 * the OrderAddresses list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Base;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Remote.Mappers
{
    /// <summary>
    /// Holds only the two readonly mappers set in the constructor. Each method works on its
    /// arguments alone, though the packing item loops write into the objects they are given.
    /// </summary>
    public class ItemReceiptMapper
    {
        /// <summary>
        /// Used for notes in both directions: to models tagged with BusinessObjectType.ItemReceipt
        /// when loading, and back to contracts in MapToDto and the save mapping.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;
        /// <summary>
        /// Used only by Map(ItemReceiptDto), and there only for receipts marked as deleted.
        /// </summary>
        private readonly ItemReceiptItemMapper _itemReceiptItemMapper;

        public ItemReceiptMapper(OrderNoteMapper orderNoteMapper, ItemReceiptItemMapper itemReceiptItemMapper)
        {
            _orderNoteMapper = orderNoteMapper;
            _itemReceiptItemMapper = itemReceiptItemMapper;
        }
        
        #region Address

        /// <summary>
        /// Returns the first non-null address of the requested type from OrderAddresses. If there
        /// is none, a placeholder named after the vendor is built so the screen always has an
        /// address object. Vendor may be null, which leaves Name null. OrderAddresses itself must
        /// not be null.
        /// </summary>
        private Shared.Common.Models.Address.OrderAddressDto MapAddress(ItemReceiptDto contract, AddressType addressType)
        {
            // Null entries in the list are skipped. If several addresses share the requested type,
            // the first one in list order wins, so for two billing addresses at positions 1 and 3
            // the one at position 1 is returned.
            var address = contract.OrderAddresses.FirstOrDefault(x => x != null && x.AddressType == addressType);
            if (address != null)
            {
                return address;
            }
            
            // Only Name, EntityType and AddressType are set on the placeholder. Because of this,
            // both address properties filled by Map(ItemReceiptDto) are never null, and MapToDto
            // and the save mapping then send both back, placeholders included.
            return new Shared.Common.Models.Address.OrderAddressDto
            {
                Name = contract.Vendor?.Name,
                EntityType = BusinessObjectType.ItemReceipt,
                AddressType = addressType,
            };
        }

        #endregion

        #region Map to Model

        /// <summary>
        /// Builds the summary row for the list screen. Brands and Categories are never null on the
        /// result, while the order link lists stay null if the server omits them. The delivery
        /// window is turned into one label string here, so the list model does not carry the raw
        /// dates.
        /// </summary>
        public ItemReceiptListItemModel Map(ItemReceiptListItemDto contract)
        {
            // Select(Map) binds to the Map overload that matches each link list's element type, so
            // list length and order are kept. The delivery label is built from all three delivery
            // dates in one call, and the remaining arguments are fixed, so every row is labelled
            // the same way.
            var model = new ItemReceiptListItemModel
            {
                Id = contract.Id,
                Number = contract.Number,
                Total = contract.Total,
                VendorId = contract.VendorId,
                VendorName = contract.VendorName,
                Status = contract.Status,
                ReceiptReturnDate = contract.ReceiptReturnDate,
                WarehouseId = contract.WarehouseId,
                WarehouseName = contract.WarehouseName,
                Brands = contract.Brands ?? new List<BrandDto>(),
                Categories = contract.Categories ?? new List<NameDescriptionDto>(),
                PurchaseOrders = contract.PurchaseOrders?.Select(Map).ToList(),
                ShipOrders = contract.ShipOrders?.Select(Map).ToList(),
                TransferOrders = contract.TransferOrders?.Select(Map).ToList(),
                ReferenceNumber = contract.ReferenceNumber,
                ContainerNumber = contract.ContainerNumber,
                VendorPONumbers = contract.VendorPONumbers,
                TruckingInfo = contract.TruckingInfo,
                CostChangeIndicator = contract.CostChangeIndicator,
                DeliveryDateString = DateFromToHelper.ToUiLabelFormat(contract.DeliveryDate, contract.DeliveryDateFrom, contract.DeliveryDateTo, true, TimeFrameType.None, null, null)
            };
            
            return model;
        }

        /// <summary>
        /// Passes null through so the link lists above can contain null entries without throwing.
        /// </summary>
        public NameModel Map(NameDto dto)
        {
            // A null at position 2 of a contract link list stays a null at position 2 of the model
            // list; nothing is filtered out.
            if (dto == null)
            {
                return null;
            }

            // All field copying for the name entry is left to the NameModel constructor.
            return new NameModel(dto);
        }
        
        /// <summary>
        /// Precondition: model.ItemReceipt and its Id must be set. The ! only silences the nullable
        /// warning, and .Value on a null Id throws InvalidOperationException on the first
        /// assignment. Unlike the single scan below, this request carries pallet counts and a list
        /// of PalletIds instead of one pallet, a location and a scanned quantity.
        /// </summary>
        public BulkItemReceiptScanContract Map(BulkItemReceiptScanModel model)
        {
            return new BulkItemReceiptScanContract
            {
                ItemReceiptId = model.ItemReceipt.Id!.Value,
                ItemId = model.Item?.Id,
                QtyCasePack = model.QtyCasePack,
                CasePack = model.CasePack,
                ItemReceiptItemId = model.ItemReceiptItemId,
                SearchTerm = model.SearchTerm,
                ExceptionLog = model.ExceptionLog,
                SecondaryLog = model.SecondaryLog,
                CasePerPallet = model.CasePerPallet,
                QtyPerPallet = model.QtyPerPallet,
                PalletsQty = model.PalletsQty,
                ExpirationDate = model.ExpirationDate,
                PalletIds = model.PalletIds,
                ImageId = model.ImageId,
                UnitOfMeasureId = model.UnitOfMeasureId,
                ManufacturerPartNumber = model.ManufacturerPartNumber,
                PiecesPerUnit = model.PiecesPerUnit,
                Length = model.Length,
                Width = model.Width,
                Height = model.Height,
                ItemWeight = model.ItemWeight,
            };
        }

        /// <summary>
        /// Same precondition on ItemReceipt.Id as the bulk mapping. Item, InventoryLocation and
        /// Pallet are reduced to their Ids, and a null object sends a null Id rather than failing.
        /// </summary>
        public ItemReceiptScanContract Map(ItemReceiptScanModel model)
        {
            return new ItemReceiptScanContract
            {
                ItemReceiptId = model.ItemReceipt.Id!.Value,
                ItemReceiptItemId = model.ItemReceiptItemId,
                ItemId = model.Item?.Id,
                ScannedQty = model.ScannedQty,
                QtyCasePack = model.QtyCasePack,
                CasePack = model.CasePack,
                ExpirationDate = model.ExpirationDate,
                InventoryLocationId = model.InventoryLocation?.Id,
                PalletId = model.Pallet?.Id,
                SearchTerm = model.SearchTerm,
                ExceptionLog = model.ExceptionLog,
                SecondaryLog = model.SecondaryLog,
                ImageId = model.ImageId,
                UnitOfMeasureId = model.UnitOfMeasureId,
                ManufacturerPartNumber = model.ManufacturerPartNumber,
                PiecesPerUnit = model.PiecesPerUnit,
                Length = model.Length,
                Width = model.Width,
                Height = model.Height,
                ItemWeight = model.ItemWeight,
            };
        }
        

        public ItemReceiptModel Map(ItemReceiptDto contract)
        {
            // A missing receipt maps to null, not an empty model; callers must check for null.
            if (contract == null)
            {
                return null;
            }

            // DeliveryDate alone decides whether the date group exists. With DeliveryDate null and
            // DeliveryDateFrom set, the model gets no OrderDateModel, the From and To values are
            // dropped, and MapToDto later sends all three as null. Notes become an empty
            // collection when the contract has none, so the screen can bind to them without a null
            // check.
            var model = new ItemReceiptModel
            {
                Id = contract.Id,
                Number = contract.Number,
                Barcode = contract.Barcode,
                ReferenceNumber = contract.ReferenceNumber,
                UniqueId = contract.UniqueId,
                UniqueIdInt = contract.UniqueIdInt,
                Type = contract.Type,
                TruckingInfo = contract.TruckingInfo,
                DeliveryDate = contract.DeliveryDate != null
                    ? new OrderDateModel
                    {
                        Date = contract.DeliveryDate,
                        DateFrom = contract.DeliveryDateFrom,
                        DateTo = contract.DeliveryDateTo,
                    }
                    : null,
                Status = contract.Status,
                ReceiptReturnDate = contract.ReceiptReturnDate,
                TermsAndConditions = contract.TermsAndConditions,
                SubTotal = contract.SubTotal,
                Total = contract.Total,
                ShippingAddress = contract.ShippingAddress,
                Warehouse = contract.Warehouse,
                CanChangeShipTo = contract.CanChangeShipTo,
                Vendor = contract.Vendor,
                PaymentTerm = contract.PaymentTerm,
                Brands = contract.Brands ?? new List<BrandDto>(),
                Categories = contract.Categories ?? new List<NameDescriptionDto>(),
                PackingItems = contract.PackingItems,
                Notes = new ObservableCollection<OrderNoteModel>(contract.Notes
                    ?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.ItemReceipt)).ToList() ?? []),
                CreatedBy = contract.CreatedBy,
                Consignment = contract.Consignment,
                HasLinkedSaleOrders = contract.HasLinkedSaleOrders,
                IsDropShipMode = contract.IsDropShipMode,
                ActualInvoiceAndBillDate = contract.ActualInvoiceAndBillDate,
                CustomerBillingAddress = contract.CustomerBillingAddress,
                OrderShippingAddress = MapAddress(contract, AddressType.ShippingAddress),
                OrderBillingAddress = MapAddress(contract, AddressType.Billing),
                InitVendorCreditIds = contract.InitVendorCreditIds,
                FromProduction = contract.FromProduction,
                FromTransfer = contract.FromTransfer,
                FromPurchaseOrder = contract.FromPurchaseOrder,
                IsDeleted = contract.IsDeleted,
                OrderChecklist = contract.OrderChecklist,
                CustomDataInfoModel = contract.CustomDataInfoModel,
                CustomDictionaries = contract.CustomDictionaries,
                CustomFields = contract.CustomFields,
                TransferToWarehouse = contract.TransferToWarehouse,
            };
                
            // Items are copied only for deleted receipts; for any other receipt model.Items keeps
            // whatever the ItemReceiptModel constructor gives it, and line items are not read from
            // the contract here.
            if (model.IsDeleted)
            {
                // A deleted receipt whose Items is null keeps the model's own Items. Otherwise
                // each contract item is converted one by one, in the same order.
                if (contract?.Items != null)
                {
                    model.Items = contract.Items
                        .Select(item => _itemReceiptItemMapper.Map(item))
                        .ToList();
                }
            }

            // The null-conditional Count makes a null list compare as false, so null and empty
            // lists both skip the loop.
            if (model.PackingItems?.Count > 0)
            {
                // Each packing item gets a fresh UniqueIdentifier on every map, so the value is
                // not stable across round trips; do not use it to match items between two mapped
                // copies.
                foreach (var packingItem in model.PackingItems)
                {
                    packingItem.UniqueIdentifier = Guid.NewGuid();
                    
                    if (packingItem.ParentPackingItemId != null)
                    {
                        // Parents are resolved by Id within the same list only. A parent missing
                        // from the list leaves ParentPackingItem null while ParentPackingItemId
                        // stays set. If Ids repeat, the first match wins.
                        packingItem.ParentPackingItem = model.PackingItems.FirstOrDefault(x => x.Id == packingItem.ParentPackingItemId);
                    }
                }
            }
                
            return model;
        }

        /// <summary>
        /// Packs a model into the receipt contract. Besides the nested Warehouse, PaymentTerm and
        /// Vendor objects, it sends their Ids, each null when the object is null. Null Brands or
        /// Categories go out as empty lists, while null Notes stay null. The three delivery dates
        /// are read from the model's single DeliveryDate group, each passed through ToSpecifyKind.
        /// </summary>
        public ItemReceiptDto MapToDto(ItemReceiptModel model)
        {
            var dto = new ItemReceiptDto
            {
                Id = model.Id,
                Number = model.Number,
                Barcode = model.Barcode,
                ReferenceNumber = model.ReferenceNumber,
                Type = model.Type,
                Status = model.Status,
                ReceiptReturnDate = model.ReceiptReturnDate,
                TermsAndConditions = model.TermsAndConditions,
                SubTotal = model.SubTotal,
                Total = model.Total,
                ShippingAddress = model.ShippingAddress,
                Warehouse = model.Warehouse,
                CanChangeShipTo = model.CanChangeShipTo,
                Vendor = model.Vendor,
                PaymentTerm = model.PaymentTerm,
                Brands = model.Brands ?? new List<BrandDto>(),
                Categories = model.Categories ?? new List<NameDescriptionDto>(),
                PackingItems = model.PackingItems,
                Notes = model.Notes?.ToList().Select(_orderNoteMapper.Map).ToList(),
                CreatedBy = model.CreatedBy,
                Consignment = model.Consignment,
                HasLinkedSaleOrders = model.HasLinkedSaleOrders,
                IsDropShipMode = model.IsDropShipMode,
                ActualInvoiceAndBillDate = model.ActualInvoiceAndBillDate,
                CustomerBillingAddress = model.CustomerBillingAddress,
                WarehouseId = model.Warehouse?.Id,
                PaymentTermId = model.PaymentTerm?.Id,
                VendorId = model.Vendor?.Id,
                OrderChecklist = model.OrderChecklist,
                TruckingInfo = model.TruckingInfo,
                DeliveryDate = model.DeliveryDate?.Date?.ToSpecifyKind(),
                DeliveryDateFrom = model.DeliveryDate?.DateFrom?.ToSpecifyKind(),
                DeliveryDateTo = model.DeliveryDate?.DateTo?.ToSpecifyKind(),
                OrderAddresses = new List<Shared.Common.Models.Address.OrderAddressDto>(),
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                TransferToWarehouse = model.TransferToWarehouse,
            };
            
            // Billing is added before shipping. An address that is null on the model is left out
            // instead of being sent empty. The same order is used in the contract mapping below.
            if (model.OrderBillingAddress != null)
            {
                dto.OrderAddresses.Add(model.OrderBillingAddress);
            }
            
            if (model.OrderShippingAddress != null)
            {
                dto.OrderAddresses.Add(model.OrderShippingAddress);
            }
            
            if (dto.PackingItems?.Count > 0)
            {
                // PackingItems is the same list object as model.PackingItems, so this loop also
                // overwrites UniqueIdentifier and ParentPackingItem on the caller's model items,
                // not only on the outgoing DTO.
                foreach (var packingItem in dto.PackingItems)
                {
                    packingItem.UniqueIdentifier = Guid.NewGuid();

                    if (packingItem.ParentPackingItemId != null)
                    {
                        // Same lookup rule as in Map(ItemReceiptDto): the first Id match in the
                        // same list, or null when the parent is not in it.
                        packingItem.ParentPackingItem = dto.PackingItems.FirstOrDefault(x => x.Id == packingItem.ParentPackingItemId);
                    }
                }
            }
                
            // Items, UniqueId and the From flags are not copied to the DTO here, so they are not
            // carried back from the model by this mapping.
            return dto;
        }
        #endregion

        #region Init New Receipt

        /// <summary>
        /// Builds the save contract. Unlike MapToDto, it sends only Ids for warehouse, payment
        /// term, checklist and transfer warehouse, and carries the LinkItemsToVendor flag from the
        /// caller.
        /// </summary>
        public ItemReceiptContract Map(ItemReceiptModel model, bool linkItemsToVendor)
        {
            // ReceiptReturnDate falls back to DateTime.Now, the local clock at mapping time, when
            // the model has none. Brands and Categories are passed as they are, so unlike MapToDto
            // a null list stays null. PackingItems is sent as the same list object, with no new
            // UniqueIdentifier and no parent linking, unlike the two mappings above.
            var dto = new ItemReceiptContract
            {
                Id = model.Id,
                Number = model.Number,
                ReferenceNumber = model.ReferenceNumber,
                VendorId = model.Vendor?.Id,
                Type = model.Type,
                ReceiveReturnDate = model.ReceiptReturnDate ?? DateTime.Now,
                TermsAndConditions = model.TermsAndConditions,
                PartialReceiveActionType = model.PartialReceiveActionType,
                SubTotal = model.SubTotal,
                Total = model.Total,
                Notes = model.Notes?.ToArray().Select(_orderNoteMapper.Map).ToArray(),
                Brands = model.Brands,
                Categories = model.Categories,
                WarehouseId = model.Warehouse?.Id,
                ShippingAddress = model.ShippingAddress,
                PaymentTermId = model.PaymentTerm?.Id,
                PackingItems = model.PackingItems,
                Consignment = model.Consignment,
                IsDropShipMode = model.IsDropShipMode,
                ActualInvoiceAndBillDate = model.ActualInvoiceAndBillDate,
                CustomerBillingAddress = model.CustomerBillingAddress,
                OrderAddresses = new List<Shared.Common.Models.Address.OrderAddressDto>(),
                UniqueId = model.UniqueId,
                TruckingInfo = model.TruckingInfo,
                DeliveryDate = model.DeliveryDate?.Date?.ToSpecifyKind(),
                DeliveryDateFrom = model.DeliveryDate?.DateFrom?.ToSpecifyKind(),
                DeliveryDateTo = model.DeliveryDate?.DateTo?.ToSpecifyKind(),
                OrderChecklistId = model.OrderChecklist?.Id,
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                TransferToWarehouseId = model.TransferToWarehouse?.Id,
                LinkItemsToVendor = linkItemsToVendor,
            };
            
            if (model.OrderBillingAddress != null)
            {
                dto.OrderAddresses.Add(model.OrderBillingAddress);
            }  
            
            if (model.OrderShippingAddress != null)
            {
                dto.OrderAddresses.Add(model.OrderShippingAddress);
            }
            
            // The returned contract shares PackingItems, Brands, Categories and the address
            // objects with the model, so changes made to the model after this call are also seen
            // through the contract.
            return dto;
        }

        /// <summary>
        /// Collection Ids are copied into new arrays where ToArray is used; the remaining lists are
        /// passed by reference. Nulls stay null.
        /// </summary>
        public InitNewReceiptParamContract MapParam(ItemReceiptParamModel model)
        {
            // Several properties change name on the way: VendorCreditIds goes to VendorCredits,
            // TransferOrderIds to TransferOrders, and ProductionSchedulingId to
            // ProductionLineSchedulingId. The model itself is not checked for null.
            var param = new InitNewReceiptParamContract
            {
                ItemReceiptType = model.ItemReceiptType,
                PurchaseOrderIds = model.PurchaseOrderIds?.ToArray(),
                ItemReceiptIds = model.ItemReceiptIds?.ToArray(),
                VendorCredits = model.VendorCreditIds,
                TransferOrders = model.TransferOrderIds,
                VendorId = model.VendorId,
                IsDropShipMode = model.IsDropShipMode,
                PalletIds = model.PalletIds,
                ProductionLineSchedulingId = model.ProductionSchedulingId,
                WorkOrderTicketId = model.WorkOrderTicketId,
            };

            return param;
        }

        #endregion
    }
}
