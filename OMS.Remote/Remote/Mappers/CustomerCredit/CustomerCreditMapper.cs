/*
 * Converts customer credits between the server's transfer objects, the client editing model, the
 * save payload and spreadsheet import rows. A full document goes from a CustomerCreditDto to a
 * CustomerCreditModel, where MapAddress fills in the billing and shipping addresses. It goes back
 * to a CustomerCreditDto through MapToDto, or to a CustomerCreditSaveModel through
 * Map(CustomerCreditModel), which also writes placeholder addresses onto the caller's model. In
 * all three full-document directions, notes are converted by the injected OrderNoteMapper, the
 * only state the class holds. Import rows pass from CustomerCreditInfo to CustomerCreditInfoModel
 * and then to BulkCreateCustomerCreditsModel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.CustomerCredit.CreateNewCustomerCredit.Params;
using OMS.Models.Shared.CustomerCredit.Save;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;

namespace OMS.Remote.Mappers.CustomerCredit
{
    /// <summary>
    /// Converts customer credits between server transfer objects and client models. Covers list
    /// rows in both directions, the full document for editing, the save payload, and spreadsheet
    /// import rows.
    /// </summary>
    public class CustomerCreditMapper
    {
        /// <summary>
        /// Set once in the constructor. It is used only to convert notes when reading a transfer
        /// object into the editing model, when sending the model back as a transfer object, and
        /// when building the save payload.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;
        /// <summary>
        /// The note mapper is stored without a null check. It is dereferenced only when a Notes
        /// collection is present, so list rows and import rows never touch it.
        /// </summary>
        public CustomerCreditMapper(OrderNoteMapper orderNoteMapper)
        {
            _orderNoteMapper = orderNoteMapper;
        }

        /// <summary>
        /// Picks the first address of the requested type. When there is none, it builds a blank
        /// address that carries the customer's name, so the editor always has a billing and a
        /// shipping address to bind to. If there are duplicate addresses of the same type, only the
        /// first is kept.
        /// </summary>
        private OrderAddressDto MapAddress(CustomerCreditDto contract, AddressType addressType)
        {
            // OrderAddresses is dereferenced without a null check, so the transfer object must
            // carry a list. An empty list is fine.
            var address = contract.OrderAddresses.FirstOrDefault(x => x.AddressType == addressType);
            // A match is returned as the same instance that sits in the transfer object's list, so
            // edits to the model's address also change that list entry. For example, if the list
            // holds only a Billing entry, the billing lookup returns that entry and the shipping
            // lookup gets a new blank address. The blank address has AddressType ShippingAddress
            // and the customer's name, or a null Name when Customer is null.
            return address != null ? address : new OrderAddressDto
            {
                Name = contract.Customer?.Name,
                EntityType = BusinessObjectType.CustomerCredit,
                AddressType = addressType
            };
        }
        /// <summary>
        /// Only Brands and Categories get new lists. Every other member is assigned directly, so
        /// any reference-type value, such as OpenUserTasks or LineAttentionDetails, is shared
        /// between the transfer object and the row model rather than duplicated.
        /// </summary>
        public CustomerCreditListItemModel? Map(CustomerCreditListItemDto contract)
        {
            // Null input gives null output, so a list can be mapped without filtering it first.
            // Brands and Categories are copied into new lists, and a null source becomes an empty
            // one.
            return contract == null
                ? null
                : new CustomerCreditListItemModel
                {
                    Id = contract.Id,
                    Number = contract.Number,
                    Total = contract.Total,
                    CustomerId = contract.CustomerId,
                    CustomerName = contract.CustomerName,
                    CustomerDisplayName = contract.CustomerDisplayName,
                    ReturnDate = contract.ReturnDate,
                    Status = contract.Status,
                    Brands = contract.Brands?.ToList() ?? new List<Models.Shared.Dictionaries.Brand.BrandDto>(),
                    Categories = contract.Categories?.ToList() ?? new List<Models.Shared.Base.NameDescriptionDto>(),
                    HaveCurrency = contract.HaveCurrency,
                    CustomerPO = contract.CustomerPO,
                    LastEmailDate = contract.LastEmailDate,
                    EmailScheduleDate = contract.EmailScheduleDate,
                    IsFailedEmail = contract.IsFailedEmail,
                    TagId = contract.TagId,
                    TagName = contract.TagName,
                    TagColor = contract.TagColor,
                    TagHighlightColor = contract.TagHighlightColor,
                    AttentionNeededReason = contract.AttentionNeededReason,
                    AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
                    AttentionNeededUserName = contract.AttentionNeededUserName,
                    HasLineAttentionNeeded = contract.HasLineAttentionNeeded,
                    LineAttentionDetails = contract.LineAttentionDetails,
                    OpenUserTasksCount = contract.OpenUserTasksCount,
                    OpenUserTasks = contract.OpenUserTasks,
                    CreatedFromShippingRouteId = contract.CreatedFromShippingRouteId,
                    CreatedFromShippingRouteNumber = contract.CreatedFromShippingRouteNumber,
                    AttentionRouteId = contract.AttentionRouteId,
                    AttentionRouteNumber = contract.AttentionRouteNumber,
                    RouteId = contract.RouteId,
                    RouteNumber = contract.RouteNumber
                };
        }

        /// <summary>
        /// A row mapped to a transfer object and back through the other Map overload comes out with
        /// default tag, attention, email, task and route fields, because only the columns listed
        /// here survive the trip.
        /// </summary>
        public CustomerCreditListItemDto? Map(CustomerCreditListItemModel contract)
        {
            // This reverse mapping carries only the core columns. Tag, attention, email, task and
            // route fields are not sent back and keep their default values on the result.
            return contract == null
                ? null
                : new CustomerCreditListItemDto
                {
                    Id = contract.Id,
                    Number = contract.Number,
                    Total = contract.Total,
                    CustomerId = contract.CustomerId,
                    CustomerName = contract.CustomerName,
                    CustomerDisplayName = contract.CustomerDisplayName,
                    ReturnDate = contract.ReturnDate,
                    Status = contract.Status,
                    Brands = contract.Brands?.ToList() ?? new List<Models.Shared.Dictionaries.Brand.BrandDto>(),
                    Categories = contract.Categories?.ToList() ?? new List<Models.Shared.Base.NameDescriptionDto>(),
                    HaveCurrency = contract.HaveCurrency,
                    CustomerPO = contract.CustomerPO
                };
        }

        /// <summary>
        /// Builds the editing model from a full transfer object. There is no null check on the
        /// input. OrderAddresses and JournalEntryItems are dereferenced directly, so both must be
        /// non-null lists, although an empty list is fine. Notes may be null.
        /// </summary>
        public CustomerCreditModel Map(CustomerCreditDto contract)
        {
            // OriginalTotal is set from the same Total as Total, which keeps the loaded amount
            // beside the editable one. Notes are mapped with BusinessObjectType.CustomerCredit
            // into an ObservableCollection, and a null Notes list becomes an empty collection, so
            // the editor can bind without checking for null. Both addresses always come back
            // non-null from MapAddress.
            return new CustomerCreditModel
            {
                Id = contract.Id,
                Version = contract.Version,
                Number = contract.Number,
                Customer = contract.Customer,
                ReturnDate = contract.ReturnDate,
                TermsAndConditions = contract.TermsAndConditions,
                AutomaticEmailConfirmation = contract.AutomaticEmailConfirmation,
                Total = contract.Total,
                SubTotal = contract.SubTotal,
                OriginalTotal = contract.Total,
                Type = contract.Type,
                Status = contract.Status,
                Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.CustomerCredit)).ToList() ?? new List<OrderNoteModel>()),
                TaxAmount = contract.TaxAmount,
                TaxRate = contract.TaxRate,
                TaxItem = contract.TaxItem,
                DiscountAmount = contract.DiscountAmount,
                DiscountRate = contract.DiscountRate,
                DiscountTaxable = contract.DiscountTaxable,
                CanDelete = contract.CanDelete,
                Warehouse = contract.Warehouse,
                AllocationWarehouse = contract.AllocationWarehouse,
                Barcode = contract.Barcode,
                NotTrackableInventoryOrder = contract.NotTrackableInventoryOrder,
                Brands = contract.Brands?.ToList() ?? new List<Models.Shared.Dictionaries.Brand.BrandDto>(),
                Categories = contract.Categories?.ToList() ?? new List<Models.Shared.Base.NameDescriptionDto>(),
                Currency = contract.Currency,
                ExchangeRate = contract.ExchangeRate,
                OrderBillingAddress = MapAddress(contract, AddressType.Billing),
                OrderShippingAddress = MapAddress(contract, AddressType.ShippingAddress),
                SalesRepresentative = contract.SalesRepresentative,
                Carrier = contract.Carrier,
                ShippingZone = contract.ShippingZone,
                RequestedPickupDate = contract.RequestedPickupDate,
                TotalWeight = contract.TotalWeight,
                IsNew = contract.IsNew,
                ReceivePaymentId = contract.ReceivePaymentId,
                CheckRefundType = contract.CheckRefundType,
                MaskedCardNumbers = contract.MaskedCardNumbers,
                SkipSync = contract.SkipSync,
                CustomerPO = contract.CustomerPO,
                SaleOrderId = contract.SaleOrderId,
                IsDeleted = contract.IsDeleted,
                DeletionInfo = contract.DeletionInfo,
                BasedOnDropShipOrder = contract.BasedOnDropShipOrder,
                CustomDataInfoModel = contract.CustomDataInfoModel,
                VendorCreditCreated = contract.VendorCreditCreated,
                AltSalesReps = contract.AltSalesReps,
                CustomerCreditJournalEntryItems = contract.JournalEntryItems.ToList(),
                TotalCogs = contract.TotalCogs,
                PackingItems = contract.PackingItems,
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
                CreatedFromShippingRouteNumber = contract.CreatedFromShippingRouteNumber,
                RouteId = contract.RouteId,
                RouteNumber = contract.RouteNumber
            };
        }

        /// <summary>
        /// Unlike the save mapping, this method does not fill in missing addresses, so a null
        /// billing or shipping address becomes a null entry in OrderAddresses, with billing always
        /// first. A null Notes stays null here instead of becoming empty. OriginalTotal again comes
        /// from the model's current Total, not from its OriginalTotal. Version, journal entries and
        /// the tag, attention and route fields are not set on the result.
        /// </summary>
        public CustomerCreditDto MapToDto(CustomerCreditModel model)
        {
            // Both the nested objects and their Ids are sent, and each Id is taken from the nested
            // object. A null warehouse, currency, customer and so on leaves the matching Id null.
            return new CustomerCreditDto
            {
                Id = model.Id,
                Number = model.Number,
                Customer = model.Customer,
                ReturnDate = model.ReturnDate,
                TermsAndConditions = model.TermsAndConditions,
                AutomaticEmailConfirmation = model.AutomaticEmailConfirmation,
                Total = model.Total,
                OriginalTotal = model.Total,
                Type = model.Type,
                Status = model.Status,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList(),
                TaxAmount = model.TaxAmount,
                TaxRate = model.TaxRate,
                TaxItem = model.TaxItem,
                DiscountAmount = model.DiscountAmount,
                DiscountRate = model.DiscountRate,
                DiscountTaxable = model.DiscountTaxable,
                Warehouse = model.Warehouse,
                WarehouseId = model.Warehouse?.Id,
                AllocationWarehouse = model.AllocationWarehouse,
                AllocationWarehouseId = model.AllocationWarehouse?.Id,
                Barcode = model.Barcode,
                NotTrackableInventoryOrder = model.NotTrackableInventoryOrder,
                Brands = model.Brands?.ToList() ?? new List<Models.Shared.Dictionaries.Brand.BrandDto>(),
                Categories = model.Categories?.ToList() ?? new List<Models.Shared.Base.NameDescriptionDto>(),
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                SubTotal = model.SubTotal,
                CanDelete = model.CanDelete,
                CurrencyId = model.Currency?.Id,
                CustomerId = model.Customer?.Id,
                TaxItemId = model.TaxItem?.Id,
                OrderAddresses = new List<OrderAddressDto> { model.OrderBillingAddress, model.OrderShippingAddress },
                SalesRepresentative = model.SalesRepresentative,
                SalesRepresentativeId = model.SalesRepresentative?.Id,
                CarrierId = model.Carrier?.Id,
                Carrier = model.Carrier,
                ShippingZoneId = model.ShippingZone?.Id,
                RequestedPickupDate = model.RequestedPickupDate,
                ShippingZone = model.ShippingZone,
                TotalWeight = model.TotalWeight,
                IsNew = model.IsNew,
                CheckRefundType = model.CheckRefundType,
                CustomerPO = model.CustomerPO,
                CustomDataInfoModel = model.CustomDataInfoModel,
                AltSalesReps = model.AltSalesReps,
                PackingItems = model.PackingItems
            };
        }

        /// <summary>
        /// Builds the save payload and also changes the model it is given, because missing
        /// addresses are written back onto it. ReturnDate is read through .Value, so the model must
        /// have a return date before this call, or an InvalidOperationException is thrown. Version,
        /// Type, Status, Barcode and the tag, attention and route fields are not part of this
        /// payload.
        /// </summary>
        public CustomerCreditSaveModel Map(CustomerCreditModel model)
        {
            // Brands, Categories, AltSalesReps, PackingItems and the journal entry items are
            // passed by reference with no empty-list fallback, so a null on the model stays null
            // in the payload. Notes are converted to an array, and a null Notes stays null.
            var saveModel = new CustomerCreditSaveModel
            {
                Id = model.Id,
                Number = model.Number,
                CustomerId = model.Customer?.Id,
                ReturnDate = model.ReturnDate.Value.ToSpecifyKind(),
                TermsAndConditions = model.TermsAndConditions,
                AutomaticEmailConfirmation = model.AutomaticEmailConfirmation,
                Total = model.Total,
                SubTotal = model.SubTotal,
                TaxItemId = model.TaxItem?.Id,
                TaxRate = model.TaxRate,
                TaxAmount = model.TaxAmount,
                DiscountAmount = model.DiscountAmount,
                DiscountRate = model.DiscountRate,
                DiscountTaxable = model.DiscountTaxable,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                WarehouseId = model.Warehouse?.Id,
                AllocationWarehouseId = model.AllocationWarehouse?.Id,
                Brands = model.Brands,
                Categories = model.Categories,
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                SalesRepresentativeId = model.SalesRepresentative?.Id,
                CarrierId = model.Carrier?.Id,
                ShippingZoneId = model.ShippingZone?.Id,
                RequestedPickupDate = model.RequestedPickupDate,
                TotalWeight = model.TotalWeight,
                SkipSync = model.SkipSync,
                CustomerPO = model.CustomerPO,
                AltSalesReps = model.AltSalesReps,
                JournalEntryItems = model.CustomerCreditJournalEntryItems,
                PackingItems = model.PackingItems
            };

            // Runs after the save model is built, but the payload still gets both addresses
            // because line 281 reads them only after these blocks. The placeholders are written
            // back onto the caller's model, so after a save the model never holds a null billing
            // or shipping address.
            if (model.OrderShippingAddress is null)
            {
                // A new credit has no Id yet, so EntityId falls back to 0 through
                // GetValueOrDefault.
                model.OrderShippingAddress = new OrderAddressDto
                {
                    EntityType = BusinessObjectType.CustomerCredit,
                    EntityId = model.Id.GetValueOrDefault(),
                    AddressType = AddressType.ShippingAddress
                };
            }

            // These placeholders differ from the ones MapAddress creates. They carry EntityId and
            // EntityType but no Name, because only the Id is at hand here. For a new credit whose
            // Id is null, EntityId is 0. For a saved credit with Id 42, it is 42.
            if (model.OrderBillingAddress is null)
            {
                model.OrderBillingAddress = new OrderAddressDto
                {
                    EntityType = BusinessObjectType.CustomerCredit,
                    EntityId = model.Id.GetValueOrDefault(),
                    AddressType = AddressType.Billing
                };
            }

            // The list always holds exactly two entries, billing first and then shipping, and
            // neither is null by this point.
            saveModel.OrderAddresses = new List<OrderAddressDto> { model.OrderBillingAddress, model.OrderShippingAddress };
            // Calling this method a second time on the same model reuses the placeholders stored
            // by the first call instead of creating new ones, so both payloads reference the same
            // address objects.
            return saveModel;
        }

        /// <summary>
        /// Copies an imported spreadsheet row into an editable row, keeping its Error and
        /// ErrorReason so the row's problems can be shown.
        /// </summary>
        public CustomerCreditInfoModel Map(Models.Shared.ExcelModels.CustomerCreditInfo customerCredit)
        {
            // Each field is copied one-to-one with no validation or conversion, and there is no
            // null check on the row, so a null argument throws. Reference-type values such as
            // Customer, Warehouse and SalesRepresentative are shared with the spreadsheet row
            // rather than duplicated.
            return new CustomerCreditInfoModel
            {
                Id = customerCredit.Id,
                CustomerId = customerCredit.CustomerId,
                Customer = customerCredit.Customer,
                CreditNumber = customerCredit.CreditNumber,
                ReturnDate = customerCredit.ReturnDate,
                ReturnQty = customerCredit.ReturnQty,
                ItemId = customerCredit.ItemId,
                ItemName = customerCredit.ItemName,
                ItemPrice = customerCredit.ItemPrice,
                ItemAmount = customerCredit.ItemAmount,
                InventoryLocationId = customerCredit.InventoryLocationId,
                ItemLocation = customerCredit.ItemLocation,
                WarehouseId = customerCredit.WarehouseId,
                Warehouse = customerCredit.Warehouse,
                SalesRepresentativeId = customerCredit.SalesRepresentativeId,
                SalesRepresentative = customerCredit.SalesRepresentative,
                TaxCodeId = customerCredit.TaxCodeId,
                TaxItemId = customerCredit.TaxItemId,
                TaxRate = customerCredit.TaxRate,
                QBId = customerCredit.QBId,
                QBSyncToken = customerCredit.QBSyncToken,
                Error = customerCredit.Error,
                ErrorReason = customerCredit.ErrorReason
            };
        }

        /// <summary>
        /// Converts a checked import row into a bulk-create request. Error and ErrorReason are left
        /// out, so filtering out bad rows has to happen before this call.
        /// </summary>
        public BulkCreateCustomerCreditsModel Map(CustomerCreditInfoModel model)
        {
            // ReturnDate goes through GetValueOrDefault, so a row with no return date is sent with
            // the default value of its type instead of failing here. Any check for a missing date
            // has to happen before this call. All other fields pass through unchanged, and QBId
            // and QBSyncToken are carried as they came from the import row.
            return new BulkCreateCustomerCreditsModel
            {
                Id = model.Id,
                CustomerId = model.CustomerId,
                Customer = model.Customer,
                CreditNumber = model.CreditNumber,
                ReturnDate = model.ReturnDate.GetValueOrDefault(),
                ReturnQty = model.ReturnQty,
                ItemId = model.ItemId,
                ItemName = model.ItemName,
                ItemPrice = model.ItemPrice,
                ItemAmount = model.ItemAmount,
                InventoryLocationId = model.InventoryLocationId,
                ItemLocation = model.ItemLocation,
                WarehouseId = model.WarehouseId,
                Warehouse = model.Warehouse,
                SalesRepresentativeId = model.SalesRepresentativeId,
                SalesRepresentative = model.SalesRepresentative,
                TaxCodeId = model.TaxCodeId,
                TaxItemId = model.TaxItemId,
                TaxRate = model.TaxRate,
                QBId = model.QBId,
                QBSyncToken = model.QBSyncToken
            };
        }
    }
}
