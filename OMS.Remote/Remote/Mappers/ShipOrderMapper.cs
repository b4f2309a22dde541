/*
 * Translates shipping orders, their item lines, descriptions and list rows between server DTOs and
 * client models, and builds the update contracts used when a shipment is saved. On the read side,
 * Map(ShipOrderDto) and Map(ShipOrderItemDto) turn null collections into empty ones and work out
 * display values. The reverse Map overloads rebuild DTOs from the models. The save path runs
 * Map(ShipOrderModel, items, flags, packingItems), which calls the per-line
 * Map(ShipOrderItemModel, bool) once for each item. Notes, tags and the phone contact card are
 * converted by the three injected mappers, and the class holds no other fields.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Remote.Mappers.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;

namespace OMS.Remote.Mappers;

/// <summary>
/// Converts shipping orders between server transfer objects and client models in both directions.
/// It also builds the update contracts sent when a shipment is saved. Note, tag and customer parts
/// are handed to the injected mappers.
/// </summary>
public class ShipOrderMapper
{
    /// <summary>
    /// Turns note DTOs into models tagged with a business object type, ShipOrder for the order
    /// level and ShipOrderItem for lines. It also turns models back into DTOs for every overload
    /// that sends notes back.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;
    /// <summary>
    /// Converts tags in both directions for item lines. Used by Map(ShipOrderItemDto),
    /// Map(ShipOrderItemModel) and the per-line update contract.
    /// </summary>
    private readonly OrderTagMapper _orderTagMapper;
    /// <summary>
    /// Used only to build PhoneContactCard in the shipment update contract.
    /// </summary>
    private readonly CustomerMapper _customerMapper;

    /// <summary>
    /// All three mappers are required. Every mapping that touches notes, tags or a phone contact
    /// card calls into them.
    /// </summary>
    public ShipOrderMapper(
        OrderNoteMapper orderNoteMapper,
        OrderTagMapper orderTagMapper,
        CustomerMapper customerMapper)
    {
        // References are stored without null checks, so a null mapper only shows up when a mapping
        // that needs it runs, as a NullReferenceException at that call.
        _orderNoteMapper = orderNoteMapper;
        _orderTagMapper  = orderTagMapper;
        _customerMapper  = customerMapper;
    }

    /// <summary>
    /// Read direction for a whole ship order. DTO Status lands in ShipOrderStatus and
    /// CanEditNumOfPallets lands in CanEditLtlNumOfPallets. TrackingNumber and ActualShipDate are
    /// each written twice: once into the editable property and once into OriginalTrackingNumber or
    /// OriginalActualShipDate, so the model keeps the server values next to the ones the user may
    /// change. Pallets, CustomDictionaries and CustomFields stay null when the DTO sent null,
    /// unlike Brands and Categories.
    /// </summary>
    public ShipOrderModel Map(ShipOrderDto contract)
    {
        // The ship order level notes are mapped with BusinessObjectType.ShipOrder. A null note,
        // brand or category list becomes an empty collection, so the model never holds null for
        // these three. An LtlNumOfPallets of 0 becomes null, so the model treats zero pallets as
        // "not set". For example, 0 gives null and 3 stays 3. Both order addresses are always
        // filled, falling back to a placeholder when the server sent none.
        var model = new ShipOrderModel
        {
            Id                        = contract.Id,
            CustomerId                = contract.CustomerId,
            CustomerName              = contract.CustomerName,
            Customer                  = contract.Customer,
            PaymentTerms              = contract.PaymentTerms,
            Email                     = contract.Email,
            BuyerName                 = contract.BuyerName,
            BillingAddress            = contract.BillingAddress,
            ShippingAddress           = contract.ShippingAddress,
            SaleOrderNumber           = contract.SaleOrderNumber,
            ShipOrderNumber           = contract.ShipOrderNumber,
            CustomerPONumber          = contract.CustomerPONumber,
            SaleOrderDate             = contract.SaleOrderDate,
            ShipmentDate              = contract.ShipmentDate,
            CancelDate                = contract.CancelDate,
            AmountToCollect           = contract.AmountToCollect,
            PickupDate                = contract.PickupDate,
            ShipTo                    = contract.ShipTo,
            ShippingType              = contract.ShippingType,
            Carrier                   = contract.Carrier,
            TruckType                 = contract.TruckType,
            ActualShipDate            = contract.ActualShipDate,
            ShipOrderStatus           = contract.Status,
            PrintedRoute              = contract.PrintedRoute,
            DatePrinted               = contract.DatePrinted,
            NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
            ShipOrderPickedStatus     = contract.ShipOrderPickedStatus,
            Bucket                    = contract.Bucket,
            PalletAssignStatus        = contract.PalletAssignStatus,
            SaleOrderId               = contract.SaleOrderId,
            SaleOrderTotal            = contract.SaleOrderTotal,
            TransferOrderId           = contract.TransferOrderId,
            TransferOrderNumber       = contract.TransferOrderNumber,
            TransferOrderRequestDate  = contract.TransferOrderRequestDate,
            CompanyNameSettings       = contract.CompanyNameSettings,
            OpenUserTasksCount        = contract.OpenUserTasksCount,
            CompletedUserTasksCount   = contract.CompletedUserTasksCount,
            HoldOnReason              = contract.HoldOnReason,
            HoldOnStatus              = contract.HoldOnStatus,
            Notes                     = new System.Collections.ObjectModel.ObservableCollection<OrderNoteModel>(
                                            contract.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.ShipOrder)) ?? new List<OrderNoteModel>()),
            CountShipOrdersInSaleOrder = contract.CountShipOrdersInSaleOrder,
            Barcode                   = contract.Barcode,
            Warehouse                 = contract.Warehouse,
            Brands                    = contract.Brands?.ToList() ?? new List<BrandDto>(),
            Categories                = contract.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            SalesRepresentative       = contract.SalesRepresentative,
            LabelPrintSettings        = contract.LabelPrintSettings,
            BlindShipping             = contract.BlindShipping,
            InvoiceIds                = contract.InvoiceIds,
            OrderShippingAddress      = MapAddress(contract, AddressType.ShippingAddress),
            OrderBillingAddress       = MapAddress(contract, AddressType.Billing),
            HasLabels                 = contract.HasLabels,
            IsVendorPickUpOrder       = contract.IsVendorPickUpOrder,
            ServiceType               = contract.ServiceType,
            ShippingMethod            = contract.ShippingMethod,
            ShippingInstructions      = contract.ShippingInstructions,
            TermsAndConditions        = contract.TermsAndConditions,
            HoldOrder                 = contract.HoldOrder,
            CustomDictionaries        = contract.CustomDictionaries?.ToList(),
            CustomFields              = contract.CustomFields?.ToList(),
            ShippingZone              = contract.ShippingZone,
            TrackingNumber            = contract.TrackingNumber,
            ScacCode                  = contract.ScacCode,
            PickupNumber              = contract.PickupNumber,
            CanPick                   = contract.CanPick,
            LtlNumOfPallets           = contract.LtlNumOfPallets == 0 ? null : contract.LtlNumOfPallets,
            CanEditLtlNumOfPallets    = contract.CanEditNumOfPallets,
            TotalWeight               = contract.TotalWeight,
            WeightOverriden           = contract.WeightOverriden,
            CasesTotal                = contract.CasesTotal,
            TotalOrderCBM             = contract.TotalOrderCBM,
            LabelFileId               = contract.LabelFileId,
            PrintDifferentBol         = contract.PrintDifferentBol,
            Driver                    = contract.Driver,
            LtlPaymentTerm            = contract.LtlPaymentTerm,
            SsccCode                  = contract.SsccCode,
            Pallets                   = contract.Pallets?.ToList(),
            CanCreateLabel            = contract.CanCreateLabel,
            CreatedBy                 = contract.CreatedBy,
            HasLinkedClosedQuoteRequests = contract.HasLinkedClosedQuoteRequests,
            HasMoreThanOnePo          = contract.HasMoreThanOnePo,
            OriginalTrackingNumber    = contract.TrackingNumber,
            OriginalActualShipDate    = contract.ActualShipDate,
            Vendor                    = contract.Vendor,
            VendorPickUpItems         = contract.VendorPickUpItems,
            VendorCarrierId           = contract.VendorCarrierId,
            TrailerNumber             = contract.TrailerNumber,
            SealNumber                = contract.SealNumber,
            LtlSpecialInstructions    = contract.LtlSpecialInstructions,
            ShipOrderType             = contract.ShipOrderType,
            CustomDataInfoModel       = contract.CustomDataInfoModel,
            DateOfShipping            = contract.DateOfShipping,
            ShippedByName             = contract.ShippedByName,
            IsAdvanceBilling          = contract.IsAdvanceBilling,
            CanBackToReadyToShip      = contract.CanBackToReadyToShip,
            LinkedInvoices            = contract.LinkedInvoices,
            OrderChecklist            = contract.OrderChecklist,
            OriginalShipOrderId       = contract.OriginalShipOrderId,
            OriginalShipOrderStatus   = contract.OriginalShipOrderStatus,
            SuggestedPickers          = contract.SuggestedPickers,
            SuggestedCheckers         = contract.SuggestedCheckers,
            AddOn                     = contract.AddOn,
            TagId                     = contract.TagId,
            TagName                   = contract.TagName,
            TagColor                  = contract.TagColor,
            TagHighlightColor         = contract.TagHighlightColor,
            AttentionNeededReasonId   = contract.AttentionNeededReasonId,
            AttentionNeededReasonName = contract.AttentionNeededReasonName,
            AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription,
            AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
            AttentionNeededUserName   = contract.AttentionNeededUserName,
            CreatedFromShippingRouteId = contract.CreatedFromShippingRouteId,
            CreatedFromShippingRouteNumber = contract.CreatedFromShippingRouteNumber
        };

        // Brands, Categories, Pallets, CustomDictionaries and CustomFields are new lists made by
        // ToList. Adding items to them or removing items from them in the model does not change
        // the collections held by the DTO.
        return model;
    }

    /// <summary>
    /// A null dto gives back null, even though the return type is non-nullable. Callers that pass
    /// possibly-null names must check the result.
    /// </summary>
    public NameModel Map(NameDto dto)
    {
        // The list-row mapping sends each OpenUserTasks entry through this overload, which gives a
        // List<NameModel>. A null entry in that source list therefore becomes a null element in
        // the result, not a skipped one.
        return dto == null ? null! : new NameModel(dto);
    }


    /// <summary>
    /// Picks the first address of the requested type from OrderAddresses. If the list is null or
    /// has no entry of that type, it builds an empty address tied to this ship order. That address
    /// carries the order Id, or 0 when the Id is null, plus the Shipping entity type and the
    /// requested address type. When the server sends duplicates of one type, later ones are
    /// ignored.
    /// </summary>
    private Shared.Common.Models.Address.OrderAddressDto MapAddress(ShipOrderDto contract, AddressType addressType)
    {
        // Only AddressType is compared, and the EntityType of a server entry is not checked.
        // Example: for entries [Billing, ShippingAddress, ShippingAddress], asking for
        // ShippingAddress returns the second element. With a null list and Id null, asking for
        // Billing returns a new DTO with EntityId 0, EntityType BusinessObjectType.ShipOrder and
        // AddressType Billing. Each call builds its own placeholder, so the shipping and billing
        // placeholders are separate objects.
        return contract.OrderAddresses?.FirstOrDefault(x => x.AddressType == addressType) ??
               new Shared.Common.Models.Address.OrderAddressDto
               {
                   EntityId    = contract.Id.GetValueOrDefault(),
                   EntityType  = BusinessObjectType.ShipOrder,
                   AddressType = addressType
               };
    }

    /// <summary>
    /// ItemId is read with the null-forgiving operator and .Value. An item without an ItemId throws
    /// InvalidOperationException here.
    /// </summary>
    public ShipOrderItemModel Map(ShipOrderItemDto contract)
    {
        // ShippedQty is picked by status. A line whose Status is Shipped keeps the server's
        // ShippedQty. Any other line takes TotalUnits, then PickedQty, then 0. Examples: Status
        // Shipped, ShippedQty 7 and TotalUnits 9 gives 7. Another status with TotalUnits null and
        // PickedQty 4 gives 4. Both null gives 0. Tags is read without a null check, so the DTO
        // must carry a Tags list or Select throws ArgumentNullException.
        var model = new ShipOrderItemModel
        {
            Id              = contract.Id,
            ImageId         = contract.ImageId,
            ItemId          = contract.ItemId!.Value,
            Item            = contract.Item,
            CartonCBMRule   = contract.CartonCBMRule,
            ItemType        = contract.ItemType,
            Name            = contract.Name,
            ShippedQty      = contract.Status == ShipOrderItemStatus.Shipped
                                ? contract.ShippedQty
                                : (contract.TotalUnits ?? contract.PickedQty ?? 0),
            Available       = contract.Available,
            PickedQty       = contract.PickedQty,
            Consignment     = contract.Consignment,
            TransferOrderItemId = contract.TransferOrderItemId,
            IsHeader        = contract.IsHeader,
            Status          = contract.Status,
            NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
            PickedStatus    = contract.PickedStatus,
            CanGoToNegative = contract.CanGoToNegative,
            GroupId         = contract.GroupId,
            OrderedInGroup  = contract.OrderedInGroup,
            SKUNumber       = contract.SKUNumber,
            Qty             = contract.Qty,
            ScannedQty      = contract.ScannedQty,
            CasePack        = contract.CasePack,
            QtyCasePack     = contract.QtyCasePack,
            CasePerPallet   = contract.CasePerPallet,
            NumberOfPallets = contract.NumberOfPallets,
            UnitOfMeasure   = contract.UnitOfMeasure,
            ParentId        = contract.ParentId,
            DisplayName     = contract.DisplayName,
            Notes           = new System.Collections.ObjectModel.ObservableCollection<OrderNoteModel>(
                                contract.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.ShipOrderItem)) ?? new List<OrderNoteModel>()),
            Descriptions    = contract.Descriptions?.Select(Map).ToList(),
            Brands          = contract.Brands?.ToList() ?? new List<BrandDto>(),
            Categories      = contract.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            CaseUnitOfMeasures = contract.CaseUnitOfMeasures,
            OpenUserTasksCount = contract.OpenUserTasksCount,
            NotNeedTrackQty = contract.NotNeedTrackQty,
            RelatedSOItemStatus = contract.RelatedSOItemStatus,
            RelatedTransferOrderItemStatus = contract.RelatedTransferOrderItemStatus,
            IsEmptyItem     =  contract.IsEmptyItem,
            Tags            = new System.Collections.ObjectModel.ObservableCollection<TagModel>(contract.Tags.Select(_orderTagMapper.Map)),
            SaleOrderItemId = contract.SaleOrderItemId,
            Pallets         = contract.Pallets,
            RelatedSoItemAllocationType = contract.RelatedSoItemAllocationType,
            RelatedSoItemNotReserveAllocationSubType = contract.RelatedSoItemNotReserveAllocationSubType,
            IsExpenseItem   = contract.IsExpenseItem,
            IncludeInPDF    = contract.IncludeInPDF,
            IncludeInTotal  = contract.IncludeInTotal,
            CustomData      = contract.CustomData,
            TotalWeight     = contract.TotalWeight,
            InvoiceQty      = contract.InvoiceQty,
            DynamicDictionaryArea = contract.DynamicDictionaryArea,
            ExcludedFromLandedCost = contract.ExcludedFromLandedCost,
            Lots            = contract.Lots,
            InventoryLocations    = contract.InventoryLocations,
            LandedCostDocuments   = contract.LandedCostDocuments,
            AttentionNeededReason     = contract.AttentionNeededReason,
            AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
            AttentionNeededUserName   = contract.AttentionNeededUserName
        };

        // ChildItems is not assigned in this initializer, so the returned model keeps whatever
        // default its type gives that property. Descriptions stays null when the DTO sent null,
        // while Notes, Brands and Categories are always non-null.
        return model;
    }

    /// <summary>
    /// Copies the server description into the client model. Description becomes Text and EntityType
    /// becomes Type; the formatting flags are copied unchanged.
    /// </summary>
    public OrderDescriptionModel Map(OrderDescriptionDto model)
    {
        // Called through Select(Map) from the item mapping, once per description. The model keeps
        // the server's EntityType in Type without change. A null argument throws
        // NullReferenceException on the first member access.
        return new()
        {
            Text                     = model.Description,
            Id                       = model.Id,
            DescriptionType          = model.DescriptionType,
            Type                     = model.EntityType,
            IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
            ShowAsDefault            = model.ShowAsDefault,
            Bold                     = model.Bold,
            Italic                   = model.Italic,
            Underlined               = model.Underlined
        };
    }

    /// <summary>
    /// The entity type is always set to ShippingItems, whatever Type the model carried.
    /// IsCustomerDescriptionSet is not sent back.
    /// </summary>
    public OrderDescriptionDto Map(OrderDescriptionModel model)
    {
        // Because EntityType is always BusinessObjectType.ShipOrderItem, a description read with
        // any other EntityType goes back out tagged as a line description. Type therefore does not
        // survive a round trip. Both the full item DTO and the per-line update contract use this
        // overload.
        return new()
        {
            Description     = model.Text,
            Id              = model.Id,
            DescriptionType = model.DescriptionType,
            EntityType      = BusinessObjectType.ShipOrderItem,
            ShowAsDefault   = model.ShowAsDefault,
            Bold            = model.Bold,
            Italic          = model.Italic,
            Underlined      = model.Underlined
        };
    }

    /// <summary>
    /// Builds the full item contract from the client model. ShippedQty is written into both
    /// ShippedQty and TotalUnits. When the contract is read back, a line that is not FinalShipped
    /// takes TotalUnits first, so it shows the same quantity. A null Available is sent as 0.
    /// </summary>
    public ShipOrderItemDto Map(ShipOrderItemModel model)
    {
        // Round-trip example: a model ShippedQty of 5 is sent as ShippedQty 5 and TotalUnits 5.
        // When read back, a Shipped line uses ShippedQty and any other line uses TotalUnits, so
        // both show 5. Tags here uses a null check, so a null list stays null. Some values the
        // read side fills, such as NegativeInventorySubStatus, CanGoToNegative, IsEmptyItem,
        // IsExpenseItem and the attention-needed fields, are not set and keep the DTO defaults.
        var contract = new ShipOrderItemDto
        {
            Id              = model.Id,
            ImageId         = model.ImageId,
            ItemId          = model.ItemId,
            Item            = model.Item,
            CartonCBMRule   = model.CartonCBMRule,
            ItemType        = model.ItemType,
            Name            = model.Name,
            ShippedQty      = model.ShippedQty,
            TotalUnits      = model.ShippedQty,
            Available       = model.Available ?? 0,
            PickedQty       = model.PickedQty,
            Consignment     = model.Consignment,
            IsHeader        = model.IsHeader,
            Status          = model.Status,
            PickedStatus    = model.PickedStatus,
            GroupId         = model.GroupId,
            OrderedInGroup  = model.OrderedInGroup,
            SKUNumber       = model.SKUNumber,
            Qty             = model.Qty,
            ScannedQty      = model.ScannedQty,
            CasePack        = model.CasePack,
            QtyCasePack     = model.QtyCasePack,
            CasePerPallet   = model.CasePerPallet,
            NumberOfPallets = model.NumberOfPallets,
            UnitOfMeasure   = model.UnitOfMeasure,
            ParentId        = model.ParentId,
            DisplayName     = model.DisplayName,
            Notes           = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
            Descriptions    = model.Descriptions?.Select(Map).ToList(),
            Brands          = model.Brands?.ToList() ?? new List<BrandDto>(),
            Categories      = model.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            CaseUnitOfMeasures = model.CaseUnitOfMeasures,
            OpenUserTasksCount = model.OpenUserTasksCount,
            NotNeedTrackQty = model.NotNeedTrackQty,
            RelatedSOItemStatus = model.RelatedSOItemStatus,
            RelatedTransferOrderItemStatus = model.RelatedTransferOrderItemStatus,
            TransferOrderItemId = model.TransferOrderItemId,
            Tags            = model.Tags?.Select(_orderTagMapper.Map).ToList(),
            SaleOrderItemId = model.SaleOrderItemId,
            Pallets         = model.Pallets,
            CustomData      = model.CustomData,
            TotalWeight     = model.TotalWeight,
            InvoiceQty      = model.InvoiceQty,
            DynamicDictionaryArea = model.DynamicDictionaryArea,
            ExcludedFromLandedCost = model.ExcludedFromLandedCost,
            Lots            = model.Lots,
            InventoryLocations = model.InventoryLocations
        };

        // Child items are mapped recursively with this same method, so a nested tree keeps its
        // shape. When there are no children, ChildItems is left at the contract's default rather
        // than set to an empty array.
        if (model.ChildItems?.Count > 0)
        {
            // The check is lifted: a null ChildItems makes Count null, and null > 0 is false, so
            // no exception is thrown. Example: a parent with two children, one of which has a
            // grandchild, becomes a parent DTO holding two child DTOs, one of them holding its own
            // one-element array. Recursion depth equals the tree depth.
            contract.ChildItems = model.ChildItems.Select(Map).ToArray();
        }

        // ToItemDomainModels returns this contract for each top-level item.
        return contract;
    }

    /// <summary>
    /// Builds the full ship order contract. OrderAddresses always holds exactly two entries,
    /// shipping first and billing second. Either entry may be null if the model's address is null.
    /// </summary>
    public ShipOrderDto Map(
        ShipOrderModel model,
        IList<ShipOrderPackingItemDto> packingItems = null)
    {
        return new()
        {
            Id               = model.Id,
            CustomerId       = model.CustomerId,
            CustomerName     = model.CustomerName,
            Customer         = model.Customer,
            PaymentTerms     = model.PaymentTerms,
            Email            = model.Email,
            AmountToCollect  = model.AmountToCollect,
            BillingAddress   = model.BillingAddress,
            ShippingAddress  = model.ShippingAddress,
            SaleOrderNumber  = model.SaleOrderNumber,
            ShipOrderNumber  = model.ShipOrderNumber,
            CustomerPONumber = model.CustomerPONumber,
            SaleOrderDate    = model.SaleOrderDate,
            ShipmentDate     = model.ShipmentDate,
            CancelDate       = model.CancelDate,
            PickupDate       = model.PickupDate,
            ShipTo           = model.ShipTo,
            ShippingType     = model.ShippingType,
            Carrier          = model.Carrier,
            TruckType        = model.TruckType,
            ActualShipDate   = model.ActualShipDate,
            Status           = model.ShipOrderStatus,
            ShipOrderPickedStatus = model.ShipOrderPickedStatus,
            TransferOrderId   = model.TransferOrderId,
            TransferOrderNumber = model.TransferOrderNumber,
            TransferOrderRequestDate = model.TransferOrderRequestDate,
            Bucket           = model.Bucket,
            PalletAssignStatus  = model.PalletAssignStatus,
            SaleOrderId      = model.SaleOrderId,
            SaleOrderTotal   = model.SaleOrderTotal,
            CompanyNameSettings = model.CompanyNameSettings,
            OpenUserTasksCount = model.OpenUserTasksCount,
            CompletedUserTasksCount = model.CompletedUserTasksCount,
            HoldOnReason     = model.HoldOnReason,
            HoldOnStatus     = model.HoldOnStatus,
            Notes            = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
            CountShipOrdersInSaleOrder = model.CountShipOrdersInSaleOrder,
            Barcode          = model.Barcode,
            Warehouse        = model.Warehouse,
            Brands           = model.Brands?.ToList() ?? new List<BrandDto>(),
            Categories       = model.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            SalesRepresentative = model.SalesRepresentative,
            LabelPrintSettings  = model.LabelPrintSettings,
            BlindShipping    = model.BlindShipping,
            InvoiceIds       = model.InvoiceIds,
            OrderAddresses   = new List<Shared.Common.Models.Address.OrderAddressDto>
                               {
                                   model.OrderShippingAddress,
                                   model.OrderBillingAddress
                               },
            HasLabels        = model.HasLabels,
            IsVendorPickUpOrder  = model.IsVendorPickUpOrder,
            ServiceType      = model.ServiceType,
            ShippingMethod   = model.ShippingMethod,
            ShippingInstructions = model.ShippingInstructions,
            TermsAndConditions = model.TermsAndConditions,
            HoldOrder        = model.HoldOrder,
            CustomDictionaries = model.CustomDictionaries?.ToList(),
            CustomFields     = model.CustomFields?.ToList(),
            PackingItems     = packingItems,
            ShippingZone     = model.ShippingZone,
            TrackingNumber   = model.TrackingNumber,
            ScacCode         = model.ScacCode,
            PickupNumber     = model.PickupNumber,
            TotalWeight      = model.TotalWeight,
            TotalOrderCBM    = model.TotalOrderCBM,
            WeightOverriden  = model.WeightOverriden,
            CasesTotal       = model.CasesTotal,
            LtlNumOfPallets  = model.LtlNumOfPallets,
            Driver           = model.Driver,
            LtlPaymentTerm   = model.LtlPaymentTerm,
            SsccCode         = model.SsccCode,
            Pallets          = model.Pallets,
            CanCreateLabel   = model.CanCreateLabel,
            CreatedBy        = model.CreatedBy,
            HasLinkedClosedQuoteRequests = model.HasLinkedClosedQuoteRequests,
            VendorCarrierId  = model.VendorCarrierId,
            TrailerNumber    = model.TrailerNumber,
            SealNumber       = model.SealNumber,
            LtlSpecialInstructions = model.LtlSpecialInstructions,
            ShipOrderType    = model.ShipOrderType,
            CustomDataInfoModel = model.CustomDataInfoModel,
            DateOfShipping   = model.DateOfShipping,
            IsAdvanceBilling = model.IsAdvanceBilling,
            CanBackToReadyToShip = model.CanBackToReadyToShip,
            LinkedInvoices   = model.LinkedInvoices,
            OrderChecklist   = model.OrderChecklist,
            SuggestedPickers = model.SuggestedPickers,
            SuggestedCheckers= model.SuggestedCheckers,
            AddOn            = model.AddOn
        };
    }

    /// <summary>
    /// Builds the per-line save request. Id is read with the null-forgiving operator and .Value, so
    /// a line without an Id throws InvalidOperationException. Only lines that already have an Id
    /// can be sent this way.
    /// </summary>
    public UpdateShipOrderItemContract Map(ShipOrderItemModel shipItem, bool updateOnly)
    {
        // Qty is taken from ShippedQty, not from the model's Qty. Example: model Qty 10 and
        // ShippedQty 6 gives a contract Qty of 6. CartonCBMRuleId is null when no rule is set, and
        // a null Tags list stays null. updateOnly is passed through unchanged. Brands, Categories,
        // LandedCostDocuments and CustomData are assigned directly, with no ToList.
        var result = new UpdateShipOrderItemContract
        {
            Id              = shipItem.Id!.Value,
            Qty             = shipItem.ShippedQty,
            ScannedQty      = shipItem.ScannedQty,
            CasePack        = shipItem.CasePack,
            CasePerPallet   = shipItem.CasePerPallet,
            NumberOfPallets = shipItem.NumberOfPallets,
            QtyCasePack     = shipItem.QtyCasePack,
            CartonCBMRuleId = shipItem.CartonCBMRule?.Id,
            Brands          = shipItem.Brands,
            Categories      = shipItem.Categories,
            UpdateOnly      = updateOnly,
            Tags            = shipItem.Tags?.Select(_orderTagMapper.Map).ToList(),
            LandedCostDocuments = shipItem.LandedCostDocuments,
            CustomData      = shipItem.CustomData,
            DynamicDictionaryArea = shipItem.DynamicDictionaryArea
        };

        // Notes and descriptions are only assigned when the model has a list. A null list leaves
        // the contract property at its default instead of an empty array.
        if (shipItem.Notes != null)
        {
            // Each note goes through the note mapper's model-to-DTO overload, the same one the
            // full item DTO uses.
            result.Notes = shipItem.Notes.Select(_orderNoteMapper.Map).ToArray();
        }

        if (shipItem.Descriptions != null)
        {
            // Descriptions pass through Map(OrderDescriptionModel), so each one is sent with
            // EntityType ShipOrderItem whatever its Type was.
            result.Descriptions = shipItem.Descriptions.Select(Map).ToArray();
        }
        
        // The caller gets one contract per line. The shipment-level save builds its ShippedList
        // from these, in the order of shipItemDetails.
        return result;
    }

    /// <summary>
    /// Builds the save request for the whole shipment. Each entry in shipItemDetails becomes one
    /// line with the same updateOnly flag; the list itself must not be null.
    /// </summary>
    public UpdateShipOrderContract Map(
        ShipOrderModel model,
        IList<ShipOrderItemModel> shipItemDetails,
        bool isUpdateAllRelatedShipOrders,
        bool updateOnly,
        IList<ShipOrderPackingItemDto> packingItems)
    {
        // Id is read with .Value, so an order without an Id throws InvalidOperationException here.
        // A line without an Id throws in the per-line mapping, and either case stops the whole
        // mapping. TotalWeight prefers the override: TotalWeightOverriden 120 with TotalWeight 100
        // sends 120, and a null override sends 100. Related dictionaries such as shipping type,
        // truck type, driver and SCAC code are sent only as Ids, which are null when the object is
        // null. ActualShipDate goes through ToSpecifyKind, while ShipDate is passed as is.
        var shipOrder = new UpdateShipOrderContract
        {
            Id                        = model.Id!.Value,
            ActualShipDate            = model.ActualShipDate?.ToSpecifyKind(),
            ShipDate                  = model.ShipmentDate,
            CancelDate                = model.CancelDate,
            PickupDate                = model.PickupDate,
            BuyerName                 = model.BuyerName,
            ShippingTypeId            = model.ShippingType?.Id,
            Carrier                   = model.Carrier,
            ShippingMethodId          = model.ShippingMethod?.Id,
            ShippingInstructions      = model.ShippingInstructions,
            IsUpdateAllRelatedShipOrders = isUpdateAllRelatedShipOrders,
            ShippingAddress           = model.ShippingAddress,
            ShipToId                  = model.CustomerShippingAddress?.Id,
            CountShipOrdersInSaleOrder = model.CountShipOrdersInSaleOrder,
            TermsAndConditions        = model.TermsAndConditions,
            TruckTypeId               = model.TruckType?.Id,
            AmountToCollect           = model.AmountToCollect,
            Packaging                 = packingItems,
            OrderAddresses            = model.OrderShippingAddress == null
                                            ? new List<Shared.Common.Models.Address.OrderAddressDto>()
                                            : new List<Shared.Common.Models.Address.OrderAddressDto> { model.OrderShippingAddress },
            ShippedList               = shipItemDetails.Select(shipItem => Map(shipItem, updateOnly)).ToList(),
            Notes                     = model.Notes?.Select(_orderNoteMapper.Map)
                                            .ToArray(),
            Brands                    = model.Brands,
            Categories                = model.Categories,
            CreatePackingTask         = model.CreatePackingTask,
            CustomDictionaries        = model.CustomDictionaries,
            CustomFields              = model.CustomFields,
            ShippingZoneId            = model.ShippingZone?.Id,
            TrackingNumber            = model.TrackingNumber,
            ScacCodeId                = model.ScacCode?.Id,
            LtlNumOfPallets           = model.LtlNumOfPallets,
            TotalWeight               = model.TotalWeightOverriden ?? model.TotalWeight,
            TotalCases                = model.CasesTotal,
            PickupNumber              = model.PickupNumber,
            PrintDifferentBol         = model.PrintDifferentBol,
            DriverId                  = model.Driver?.Id,
            LtlPaymentTermId          = model.LtlPaymentTerm?.Id,
            Pallets                   = model.Pallets,
            SplitPartiallyNegativeNotReservedItems = model.SplitPartiallyNegativeNotReservedItems,
            HoldOrder                 = model.HoldOrder,
            TrailerNumber             = model.TrailerNumber,
            SealNumber                = model.SealNumber,
            LtlSpecialInstructions    = model.LtlSpecialInstructions,
            VendorCarrierId           = model.VendorCarrierId,
            OrderChecklistId          = model.OrderChecklist?.Id,
            PhoneContactCard          = _customerMapper.MapContactCard(model.PhoneContactCard!),
            ItemsToDelete             = model.ItemsToDelete,
            SuggestedPickers          = model.SuggestedPickers,
            SuggestedCheckers         = model.SuggestedCheckers,
            AddOn                     = model.AddOn,
            PalletShipment            = model.PalletShipment?.Map()
        };

        // OrderAddresses ends up as a one-element list holding the shipping address, or an empty
        // list when that address is null.
        if (model.OrderShippingAddress != null)
        {
            // The result matches the initializer's own conditional for OrderAddresses: one element
            // when the shipping address is present.
            shipOrder.OrderAddresses = new List<Shared.Common.Models.Address.OrderAddressDto> { model.OrderShippingAddress };
        }
        else
        {
            // The billing address is never part of the update contract. Only the full DTO built by
            // Map(ShipOrderModel, packingItems) sends both addresses.
            shipOrder.OrderAddresses = new List<Shared.Common.Models.Address.OrderAddressDto>();
        }

        // isUpdateAllRelatedShipOrders and updateOnly come from the caller and are not changed.
        // updateOnly is repeated on every line in ShippedList.
        return shipOrder;
    }

    /// <summary>
    /// Report form of the ship order: the full contract with the model's own packing items.
    /// </summary>
    public ShipOrderDto ToDomainModel(ShipOrderModel model)
    {
        // Passing model.PackingItems means the returned DTO carries the packing rows already held
        // by the model. Other callers of the two-argument overload may pass any list or leave it
        // null.
        return Map(model, model.PackingItems);
    }

    /// <summary>
    /// Report form of the ship order lines, one DTO per item in the same order.
    /// </summary>
    public IList<ShipOrderItemDto> ToItemDomainModels(IList<ShipOrderItemModel> items)
    {
        // Order and count are kept: an empty list gives an empty list. Nested children are mapped
        // under each item's ChildItems, not flattened into this list. A null items list throws
        // ArgumentNullException from Select.
        return items.Select(Map).ToList();
    }

    /// <summary>
    /// Maps a row of the ship order list. Shipment and actual ship dates pass through
    /// ToSpecifyKind. Null brands, categories, line attention details and open user tasks become
    /// empty lists, so the grid can bind without null checks.
    /// </summary>
    public ShipOrderListItemModel Map(ShipOrderListItemDto contract)
    {
        // LinkedDocuments stays null when absent, but LinkedInvoices is read without a null check,
        // so the DTO must carry that list. Brands and Categories reuse the DTO lists through ??,
        // unlike the detail mapping, which calls ToList. OpenUserTasks entries go through
        // Map(NameDto), and a null source list becomes an empty List<NameModel>.
        var model = new ShipOrderListItemModel
        {
            Id                        = contract.Id,
            ShipOrderNumber           = contract.ShipOrderNumber,
            SaleOrderNumber           = contract.SaleOrderNumber,
            SaleOrderId               = contract.SaleOrderId,
            ShipTo                    = contract.ShipTo,
            Status                    = contract.Status,
            NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
            ShipmentDate              = contract.ShipmentDate?.ToSpecifyKind(),
            ActualShipDate            = contract.ActualShipDate?.ToSpecifyKind(),
            PickedStatus              = contract.PickedStatus,
            Bucket                    = contract.Bucket,
            HoldOnReason              = contract.HoldOnReason,
            HoldOnStatus              = contract.HoldOnStatus,
            CustomerName              = contract.CustomerName,
            CustomerDisplayName       = contract.CustomerDisplayName,
            CustomerId                = contract.CustomerId,
            HoldOrder                 = contract.HoldOrder,
            WarehouseName             = contract.WarehouseName,
            LinkedDocuments           = contract.LinkedDocuments?.Select(Map).ToList(),
            LinkedInvoices            = contract.LinkedInvoices.Select(Map).ToList(),
            Brands                    = contract.Brands ?? new List<BrandDto>(),
            Categories                = contract.Categories ?? new List<NameDescriptionDto>(),
            ManualHoldOnReasonText    = contract.ManualHoldOnReasonText,
            LastEmailDate             = contract.LastEmailDate,
            EmailScheduleDate         = contract.EmailScheduleDate,
            IsFailedEmail             = contract.IsFailedEmail,
            TagId                     = contract.TagId,
            TagName                   = contract.TagName,
            TagColor                  = contract.TagColor,
            TagHighlightColor         = contract.TagHighlightColor,
            AttentionNeededReasonId   = contract.AttentionNeededReasonId,
            AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription,
            AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
            AttentionNeededUserName   = contract.AttentionNeededUserName,
            CreatedFromShippingRouteId = contract.CreatedFromShippingRouteId,
            CreatedFromShippingRouteNumber = contract.CreatedFromShippingRouteNumber,
            HasLineAttentionNeeded    = contract.HasLineAttentionNeeded,
            LineAttentionDetails      = contract.LineAttentionDetails ?? new List<OMS.Models.Shared.DocumentTag.DocumentItemAttentionLineModel>(),
            OpenUserTasksCount        = contract.OpenUserTasksCount,
            OpenUserTasks             = contract.OpenUserTasks?.Select(Map).ToList() ?? new List<NameModel>()
        };

        // Every call returns a new row model. LineAttentionDetails, Brands, Categories and
        // OpenUserTasks are never null on it.
        return model;
    }
}
