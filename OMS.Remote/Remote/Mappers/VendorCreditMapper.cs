/*
 * Converts vendor credit data between the transport DTOs, the editable UI models, and the save
 * contracts sent back to the server, covering the credit header, its items, notes, descriptions,
 * expenses, and bulk-import Excel rows. The overload is chosen by argument type:
 * Map(VendorCreditDto) builds the model, MapDto turns a model back into a DTO, Map(model, bool)
 * builds the header save contract, and Map(IList<VendorCreditItemModel>) builds item contracts,
 * recursing into child items. Header and item notes and all tags go through the injected
 * OrderNoteMapper and OrderTagMapper. Item-DTO notes and every description go through this class's
 * own overloads. The class holds no state beyond those two mappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.VendorCredit;
using OMS.Models.Shared.VendorCredit.Save;
using OMS.Shared.Common.Extensions;

namespace OMS.Remote.Mappers
{
    /// <summary>
    /// Stateless translator for vendor credits, with the direction of each conversion set by the
    /// parameter type of the Map overload called.
    /// </summary>
    public class VendorCreditMapper
    {
        /// <summary>
        /// Maps note DTOs to models and models to note contracts. The entity type for DTO-to-model
        /// conversion is passed in by each caller.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;
        /// <summary>
        /// Maps item tags in both directions and for item contracts.
        /// </summary>
        private readonly OrderTagMapper _orderTagMapper;

        /// <summary>
        /// Both mappers are stored without checks, so a null mapper only fails once a credit or
        /// item that has notes or tags is mapped.
        /// </summary>
        public VendorCreditMapper(OrderNoteMapper orderNoteMapper,
            OrderTagMapper orderTagMapper)
        {
            _orderNoteMapper = orderNoteMapper;
            _orderTagMapper = orderTagMapper;
        }

        /// <summary>
        /// Returns the first address of the requested type, or a placeholder when OrderAddresses is
        /// null or holds no match. The placeholder takes the vendor's name, or null when there is
        /// no vendor. Example: if only a Billing address is present, asking for ShippingAddress
        /// yields a new VendorCredit-typed shipping address named after the vendor. As a result,
        /// the model built by Map(VendorCreditDto) has both addresses set.
        /// </summary>
        private OMS.Shared.Common.Models.Address.OrderAddressDto MapAddress(VendorCreditDto contract,
            OMS.Shared.Common.Enums.AddressType addressType)
        {
            return contract.OrderAddresses?.FirstOrDefault(x => x.AddressType == addressType) ??
                   new OMS.Shared.Common.Models.Address.OrderAddressDto
                   {
                       Name = contract.Vendor?.Name,
                       EntityType = OMS.Shared.Common.Enums.BusinessObjectType.VendorCredit,
                       AddressType = addressType
                   };
        }

        #region Dto to Model

        /// <summary>
        /// Builds the UI model from a server DTO. Brands, categories and labels are copied into new
        /// lists (empty when absent), so adding to or removing from the model's lists leaves the
        /// DTO's lists unchanged. Header notes are stamped as VendorCredit notes. Both order
        /// addresses are resolved through MapAddress.
        /// </summary>
        public VendorCreditModel Map(VendorCreditDto contract)
        {
            var vendorCreditModel = new VendorCreditModel
            {
                Id = contract.Id,
                Number = contract.Number,
                Barcode = contract.Barcode,
                ReturnDate = contract.ReturnDate,
                TermsAndConditions = contract.TermsAndConditions,
                ReferenceNumber = contract.ReferenceNumber,
                Total = contract.Total,
                Type = contract.Type,
                Status = contract.Status,
                SubStatus = contract.SubStatus,
                Vendor = contract.Vendor,
                Warehouse = contract.Warehouse,
                ShippingZone = contract.ShippingZone,
                ShippingZoneManuallySet = contract.ShippingZoneManuallySet,
                RequestedPickupDate = contract.RequestedPickupDate,
                CanChangeShipTo = contract.CanChangeShipTo,
                ShippingAddress = contract.ShippingAddress,
                Currency = contract.Currency,
                ExchangeRate = contract.ExchangeRate,
                Brands = contract.Brands?.ToList() ?? new List<BrandDto>(),
                Categories = contract.Categories?.ToList() ?? new List<OMS.Models.Shared.Base.NameDescriptionDto>(),
                Labels = contract.Labels?.ToList() ?? new List<OMS.Models.Shared.Dictionaries.Label.LabelDto>(),
                Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?
                        .Select(x => _orderNoteMapper.Map(x, OMS.Shared.Common.Enums.BusinessObjectType.VendorCredit)) ??
                    new List<OrderNoteModel>()),
                OrderShippingAddress =
                MapAddress(contract, OMS.Shared.Common.Enums.AddressType.ShippingAddress),
                OrderBillingAddress = MapAddress(contract, OMS.Shared.Common.Enums.AddressType.Billing),
                LinkedItemReceipt = contract.LinkedItemReceipt,
                LinkedCustomerCredit = contract.LinkedCustomerCredit,
                AppliedAsLandedCost = contract.AppliedAsLandedCost,
                LandedOrderLinkedToDocuments = contract.LandedOrderLinkedToDocuments,
                VendorCreditJournalEntryItems = contract.VendorCreditJournalEntryItems,
                LandedCostUnallocatedAmount = contract.LandedCostUnallocatedAmount,
                SkipSync = contract.SkipSync,
                NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
                IsDeleted = contract.IsDeleted,
                NotTrackableInventoryOrder = contract.NotTrackableInventoryOrder,
                CustomDataInfoModel = contract.CustomDataInfoModel,
                CustomDictionaries = contract.CustomDictionaries,
                CustomFields = contract.CustomFields,
                // BillId
                BillId = contract.BillId,
                TagId = contract.TagId,
                TagName = contract.TagName,
                TagColor = contract.TagColor,
                TagHighlightColor = contract.TagHighlightColor,
                AttentionNeededReasonId = contract.AttentionNeededReasonId,
                AttentionNeededReasonName = contract.AttentionNeededReasonName,
                AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription,
                AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
                AttentionNeededUserName = contract.AttentionNeededUserName,
                CreatedFromShippingRouteId = contract.CreatedFromShippingRouteId,
                CreatedFromShippingRouteNumber = contract.CreatedFromShippingRouteNumber
            };
            // Items are mapped here only for deleted credits. For any other credit this method
            // leaves Items unset.
            if (vendorCreditModel.IsDeleted)
            {
                // A deleted credit whose DTO carries no item list keeps Items unset rather than
                // getting an empty list.
                if (contract?.Items != null)
                {
                    // Select(Map) binds to the VendorCreditItemDto overload, so each item gets its
                    // notes, tags and descriptions converted too.
                    vendorCreditModel.Items = contract.Items.Select(Map).ToList();
                }
            }

            return vendorCreditModel;
        }

        #endregion

        #region Model to Dto

        /// <summary>
        /// Turns a model back into a DTO. Only the listed fields are carried, so the tag,
        /// attention-needed, linked-document and landed-cost fields that Map reads are not written
        /// back here. Notes stay null when the model has none, because a null sequence cast to
        /// IList is null. OrderAddresses holds only the shipping address. ShippingZoneId is derived
        /// from the zone object so both agree.
        /// </summary>
        public VendorCreditDto MapDto(VendorCreditModel model)
        {
            return new VendorCreditDto
            {
                Id = model.Id,
                Number = model.Number,
                Barcode = model.Barcode,
                ReturnDate = model.ReturnDate,
                TermsAndConditions = model.TermsAndConditions,
                ReferenceNumber = model.ReferenceNumber,
                Total = model.Total,
                Type = model.Type,
                Status = model.Status,
                SubStatus = model.SubStatus,
                Vendor = model.Vendor,
                Warehouse = model.Warehouse,
                ShippingZone = model.ShippingZone,
                ShippingZoneId = model.ShippingZone?.Id,
                ShippingZoneManuallySet = model.ShippingZoneManuallySet,
                RequestedPickupDate = model.RequestedPickupDate,
                CanChangeShipTo = model.CanChangeShipTo,
                ShippingAddress = model.ShippingAddress,
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                NegativeInventorySubStatus = model.NegativeInventorySubStatus,
                NotTrackableInventoryOrder = model.NotTrackableInventoryOrder,
                Brands = model.Brands?.ToList() ?? new List<BrandDto>(),
                Categories = model.Categories?.ToList() ?? new List<OMS.Models.Shared.Base.NameDescriptionDto>(),
                Labels = model.Labels?.ToList() ?? new List<OMS.Models.Shared.Dictionaries.Label.LabelDto>(),
                Notes = (IList<OrderNoteDto>)model.Notes?.Select(_orderNoteMapper.Map).ToList(),
                // Addresses
                OrderAddresses =
                    new List<OMS.Shared.Common.Models.Address.OrderAddressDto>
                        { model.OrderShippingAddress },
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                // BillId
                BillId = model.BillId
            };
        }

        /// <summary>
        /// Builds the save contract. Related objects are reduced to ids, and each id is null when
        /// its object is absent. ReturnDate must be set, since .Value throws
        /// InvalidOperationException on an empty date. Brands, categories and labels are passed as
        /// the model's own collections, not copies. OrderAddresses lists billing before shipping.
        /// linkItemsToVendor is only passed through to the contract.
        /// </summary>
        public VendorCreditContract Map(VendorCreditModel model, bool linkItemsToVendor)
        {
            return new VendorCreditContract
            {
                Id = model.Id,
                VendorId = model.Vendor?.Id,
                ReturnDate = model.ReturnDate.Value.ToSpecifyKind(),
                TermsAndConditions = model.TermsAndConditions,
                ReferenceNumber = model.ReferenceNumber,
                Total = model.Total,
                WarehouseId = model.Warehouse?.Id,
                ShippingZoneId = model.ShippingZone?.Id,
                ShippingZoneManuallySet = model.ShippingZoneManuallySet,
                RequestedPickupDate = model.RequestedPickupDate,
                ShippingAddress = model.ShippingAddress,
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                Brands = model.Brands,
                Categories = model.Categories,
                Labels = model.Labels,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                // Addresses
                OrderAddresses =
                    new List<OMS.Shared.Common.Models.Address.OrderAddressDto>
                        { model.OrderBillingAddress, model.OrderShippingAddress },
                LandedOrderLinkedToDocuments = model.LandedOrderLinkedToDocuments,
                VendorCreditJournalEntryItems = model.VendorCreditJournalEntryItems,
                NeedToUnlinkAllLandedCost = model.NeedToUnlinkAllLandedCost,
                SkipSync = model.SkipSync,
                LinkItemsToVendor = linkItemsToVendor,
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                // BillId
                BillId = model.BillId
            };
        }

        #endregion

        #region Item

        /// <summary>
        /// Builds an item model from an item DTO. OriginalQty is set to the loaded Qty, so the
        /// model keeps the received quantity next to later edits. LinkedExpenses must be non-null,
        /// because Enumerable.ToList throws ArgumentNullException on null. Notes are stamped as
        /// VendorCreditItem notes and default to an empty collection, as do tags. Descriptions stay
        /// null when the DTO has none.
        /// </summary>
        public VendorCreditItemModel Map(VendorCreditItemDto contract)
        {
            return new VendorCreditItemModel
            {
                Id = contract.Id,
                Index = contract.Index,
                Item = contract.Item,
                Qty = contract.Qty,
                OriginalQty = contract.Qty,
                QtyCasePack = contract.QtyCasePack,
                CasePerPallet = contract.CasePerPallet,
                NumberOfPallets = contract.NumberOfPallets,
                CasePack = contract.CasePack,
                CBM = contract.CBM,
                CartonCBMRule = contract.CartonCBMRule,
                ItemCost = contract.ItemCost,
                Amount = contract.Amount,
                GroupId = contract.GroupId,
                OrderedInGroup = contract.OrderedInGroup,
                UnitOfMeasure = contract.UnitOfMeasure,
                ParentId = contract.ParentId,
                LinkedExpenses = contract.LinkedExpenses.ToList(),
                DisplayName = contract.DisplayName,
                // Additional Info
                Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?
                        .Select(x =>
                            _orderNoteMapper.Map(x, OMS.Shared.Common.Enums.BusinessObjectType.VendorCreditItem)) ??
                    new List<OrderNoteModel>()),
                Tags = new ObservableCollection<TagModel>(contract.Tags?.Select(_orderTagMapper.Map) ??
                                                          new List<TagModel>()),
                Descriptions = contract.Descriptions?.Select(Map).ToList(),
                Brands = contract?.Brands?.ToList() ?? new List<BrandDto>(),
                Categories = contract?.Categories?.ToList() ?? new List<OMS.Models.Shared.Base.NameDescriptionDto>(),
                Billable = contract.Billable,
                IsDamaged = contract.IsDamaged,
                Customer = contract.Customer,
                NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
                CustomData = contract.CustomData,
                HasBillItem = contract.HasBillItem,
                OpenForReturnBillQty = contract.OpenForReturnBillQty,
                BillItemId = contract.BillItemId,
                InventoryLocation = contract.InventoryLocation,
                AllocatedInOriginalLocation = contract.AllocatedInOriginalLocation,
                AttentionNeededReason = contract.AttentionNeededReason,
                AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
                AttentionNeededUserName = contract.AttentionNeededUserName
            };
        }

        /// <summary>
        /// Builds an item DTO from an item model, with nullable numbers flattened. A missing Id
        /// becomes 0, and a missing Qty, ItemCost or Amount becomes 0. For example, a newly added
        /// row with Id null and Qty null yields Id 0 and Qty 0. Notes use this class's
        /// Map(OrderNoteModel), so each is tagged VendorCreditItem. Every description receives the
        /// item's IsVendorDescriptionSet flag.
        /// </summary>
        public VendorCreditItemDto Map(VendorCreditItemModel model)
        {
            var dto = new VendorCreditItemDto
            {
                Id = model.Id ?? 0,
                Index = model.Index,
                Item = model.Item,
                Qty = model.Qty.GetValueOrDefault(),
                QtyCasePack = model.QtyCasePack,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets,
                CasePack = model.CasePack,
                CBM = model.CBM,
                CartonCBMRule = model.CartonCBMRule,
                CartonCBMRuleId = model.CartonCBMRule?.Id,
                ItemCost = model.ItemCost.GetValueOrDefault(),
                Amount = model.Amount.GetValueOrDefault(),
                GroupId = model.GroupId,
                OrderedInGroup = model.OrderedInGroup,
                UnitOfMeasure = model.UnitOfMeasure,
                InventoryLocation = model.InventoryLocation,
                AllocatedInOriginalLocation = model.AllocatedInOriginalLocation,
                ParentId = model.ParentId,
                LinkedExpenses = model.LinkedExpenses?.ToList(),
                DisplayName = model.DisplayName,
                // Additional Info
                Notes = new ObservableCollection<OrderNoteDto>(model.Notes?.Select(Map) ??
                                                               new List<OrderNoteDto>()),
                Tags = model.Tags?.Select(_orderTagMapper.Map).ToList() ?? new List<OMS.Models.Shared.Tags.OrderTagDto>(),
                Descriptions = model.Descriptions?.Select(x => Map(x, isSet: model.IsVendorDescriptionSet)).ToList(),
                Brands = model?.Brands?.ToList() ?? new List<BrandDto>(),
                Categories = model?.Categories?.ToList() ?? new List<OMS.Models.Shared.Base.NameDescriptionDto>(),
                Billable = model.Billable,
                IsDamaged = model.IsDamaged,
                Customer = model.Customer,
                NegativeInventorySubStatus = model.NegativeInventorySubStatus,
                CustomData = model.CustomData,
                BillItemId = model.BillItemId
            };

            // Recurses only when there is at least one child. A null or empty ChildItems list
            // leaves dto.ChildItems unset, and nesting depth follows the model tree.
            if (model.ChildItems?.Count > 0)
            {
                dto.ChildItems = model.ChildItems.Select(Map).ToList();
            }

            return dto;
        }

        #endregion

        #region OrderNote

        /// <summary>
        /// Used for item-level notes. EntityType is fixed to VendorCreditItem regardless of the
        /// model, and Id, Text and the visibility flags are copied as they are.
        /// </summary>
        public OrderNoteDto Map(OrderNoteModel model)
        {
            return new OrderNoteDto
            {
                Id = model.Id,
                Text = model.Text,
                Internal = model.Internal,
                EntityType = OMS.Shared.Common.Enums.BusinessObjectType.VendorCreditItem,
                NoteReferenceType = model.NoteReferenceType,
                ToCustomer = model.ToCustomer,
                ToVendor = model.ToVendor
            };
        }

        #endregion

        #region VendorCreditItem

        /// <summary>
        /// Builds item save contracts, recursing through child items. The list must be non-null,
        /// because the foreach dereferences it. ItemId is null when Item is absent but throws when
        /// an Item with a null Id is present. Unlike the item-DTO overload, notes here go through
        /// _orderNoteMapper, and Brands and Categories are passed as the model's own collections.
        /// </summary>
        public List<VendorCreditItemContract> Map(IList<VendorCreditItemModel> models)
        {
            var result = new List<VendorCreditItemContract>();
            // Output order matches input order, so Index values and positions stay aligned.
            foreach (var model in models)
            {
                // Related objects are sent as ids only: unit of measure, inventory location,
                // carton rule and customer. Any of these is null when its object is absent.
                var item = new VendorCreditItemContract
                {
                    Id = model.Id,
                    Index = model.Index,
                    ItemId = model.Item?.Id.Value,
                    Qty = model.Qty.GetValueOrDefault(),
                    QtyCasePack = model.QtyCasePack,
                    CasePerPallet = model.CasePerPallet,
                    NumberOfPallets = model.NumberOfPallets,
                    CasePack = model.CasePack,
                    CBM = model.CBM,
                    CartonCBMRuleId = model.CartonCBMRule?.Id,
                    ItemCost = model.ItemCost.GetValueOrDefault(),
                    Amount = model.Amount.GetValueOrDefault(),
                    GroupId = model.GroupId,
                    OrderedInGroup = model.OrderedInGroup,
                    UnitOfMeasureId = model.UnitOfMeasure?.Id,
                    InventoryLocationId = model.InventoryLocation?.Id,
                    CreateLinkedExpenses = model.CreateLinkedExpenses?.Select(Map).ToArray(),
                    // Additional Info
                    Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                    Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
                    Descriptions = model.Descriptions?.Select(x => Map(x, isSet: model.IsVendorDescriptionSet)).ToArray(),
                    Brands = model?.Brands,
                    Categories = model?.Categories,
                    CustomerId = model.Customer?.Id,
                    Billable = model.Billable,
                    CustomData = model.CustomData,
                    IsVendorDescriptionSet = model.IsVendorDescriptionSet,
                    BillItemId = model.BillItemId
                };
                // A nested list goes through this same method, so grandchildren are handled at
                // every depth. An empty or null ChildItems list leaves item.ChildItems unset.
                if (model.ChildItems?.Count > 0)
                {
                    item.ChildItems = Map(model.ChildItems);
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Converts a selectable expense row into a link request. ItemId comes from model.Id and
        /// requires it to be set. Id carries the existing LinkedExpenseId, and IsSelected is copied
        /// as it is.
        /// </summary>
        public VendorLinkedExpenseDto Map(ExpenseItemModel model)
        {
            return new VendorLinkedExpenseDto
            {
                ItemId = model.Id.Value,
                Id = model.LinkedExpenseId,
                IsSelected = model.IsSelected
            };
        }

        #endregion

        #region OrderDescription

        /// <summary>
        /// isSet comes from the owning item's IsVendorDescriptionSet, not from the description, so
        /// all descriptions of one item share the flag. Text is renamed to Description, and
        /// EntityType is fixed to VendorCreditItem.
        /// </summary>
        public OrderDescriptionDto Map(OrderDescriptionModel model, bool isSet)
        {
            return new OrderDescriptionDto
            {
                Id = model.Id,
                Description = model.Text,
                IsVendorDescriptionSet = isSet,
                DescriptionType = model.DescriptionType,
                EntityType = OMS.Shared.Common.Enums.BusinessObjectType.VendorCreditItem,
                ShowAsDefault = model.ShowAsDefault,
                Bold = model.Bold,
                Italic = model.Italic,
                Underlined = model.Underlined
            };
        }

        /// <summary>
        /// Reverse of the overload above. EntityType lands in Type, and IsCustomerDescriptionSet is
        /// copied. The vendor flag is not read here, because it is supplied again by the item when
        /// mapping back.
        /// </summary>
        public OrderDescriptionModel Map(OrderDescriptionDto model)
        {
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

        #endregion

        /// <summary>
        /// Builds expense save contracts. A null list returns null rather than an empty list. Every
        /// expense must have an Amount, since .Value throws otherwise. Chart of account and
        /// customer are reduced to ids, and linked expenses are converted through
        /// Map(ExpenseItemModel).
        /// </summary>
        public IList<VendorCreditExpenseContract> Map(IList<VendorCreditExpenseModel> models)
        {
            return models?.Select(model => new VendorCreditExpenseContract
            {
                Id = model.Id,
                ChartOfAccountId = model.ChartOfAccount?.Id,
                Amount = model.Amount.Value,
                Memo = model.Memo,
                CustomerId = model.Customer?.Id,
                Billable = model.Billable,
                CreateLinkedExpenses = model.CreateLinkedExpenses?.Select(Map).ToList()
            }).ToList();
        }

        /// <summary>
        /// Builds expense models from DTOs. A null list returns null. Related objects and
        /// LinkedExpenses are assigned by reference, not copied.
        /// </summary>
        public IList<VendorCreditExpenseModel> Map(IList<VendorCreditExpenseDto> expenses)
        {
            return expenses?.Select(dto => new VendorCreditExpenseModel
            {
                Id = dto.Id,
                Amount = dto.Amount,
                Billable = dto.Billable,
                Memo = dto.Memo,
                Customer = dto.Customer,
                ChartOfAccount = dto.ChartOfAccount,
                LinkedExpenses = dto.LinkedExpenses,
                AttentionNeededReason = dto.AttentionNeededReason,
                AttentionNeededCreatedDate = dto.AttentionNeededCreatedDate,
                AttentionNeededUserName = dto.AttentionNeededUserName
            }).ToList();
        }

        #region BulkCreateOrders

        /// <summary>
        /// Converts one parsed Excel row into a bulk-create record. A row without a return date
        /// gets DateTime.Now, which is local time at the moment of mapping. All other fields are
        /// copied one to one, including both the display names and the ids of vendor, warehouse,
        /// location and account.
        /// </summary>
        public BulkCreateVendorCreditsModel Map(VendorCreditItemExcelInfo model)
        {
            return new BulkCreateVendorCreditsModel
            {
                Vendor = model.Vendor,
                VendorId = model.VendorId,
                CreditNumber = model.CreditNumber,
                ReferenceNumber = model.ReferenceNumber,
                ReturnDate = model.ReturnDate ?? DateTime.Now,
                Warehouse = model.Warehouse,
                WarehouseId = model.WarehouseId,
                ItemName = model.ItemName,
                ItemId = model.ItemId,
                ItemUnitOfMeasureId = model.ItemUnitOfMeasureId,
                ItemQty = model.ItemQty,
                ItemLocation = model.ItemLocation,
                ItemLocationId = model.ItemLocationId,
                ItemCost = model.ItemCost,
                Account = model.Account,
                AccountId = model.AccountId,
                ExpenseAmount = model.ExpenseAmount,
                QbId = model.QbId,
                QbSyncToken = model.QbSyncToken,
                CreditId = model.CreditId,
            };
        }

        #endregion
    }
}
