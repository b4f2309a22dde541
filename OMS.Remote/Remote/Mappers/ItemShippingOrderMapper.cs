/*
 * Converts item shipping orders between transport DTOs, client-side models and save contracts, and
 * also converts filters, list rows and short number records. Loading runs through
 * Map(ItemShippingOrderDto), which turns each line with the private MapItem. Editing back into
 * DTOs goes through MapDto and MapItemDto, and saving goes through Map(model, bool) and the public
 * MapItem. Note and tag conversion is handed to the two injected mappers, while descriptions and
 * note DTOs are built here. Beyond those two read-only collaborators the class keeps no state, so
 * its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.ItemShipping;
using OMS.Models.Shared.ItemShipping.Save;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;

namespace OMS.Remote.Mappers;

public class ItemShippingOrderMapper
{
    /// <summary>
    /// Set once in the constructor and used by every conversion that touches notes or tags.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;
    private readonly OrderTagMapper _orderTagMapper;

    public ItemShippingOrderMapper(OrderNoteMapper orderNoteMapper, OrderTagMapper orderTagMapper)
    {
        _orderNoteMapper = orderNoteMapper;
        _orderTagMapper = orderTagMapper;
    }

    /// <summary>
    /// Returns the first order address of the requested type, or a placeholder carrying the vendor
    /// name, so the model gets an address object for that type even when the DTO has none.
    /// </summary>
    private OrderAddressDto MapAddress(ItemShippingOrderDto contract, AddressType addressType)
    {
        var address = contract.OrderAddresses.FirstOrDefault(x => x.AddressType == addressType);

        return address ?? new OrderAddressDto
        {
            Name = contract.Vendor?.Name,
            EntityType = BusinessObjectType.ItemShippingOrder,
            AddressType = addressType
        };
    }

    /// <summary>
    /// Builds the save contract; Id and ShipDate are unwrapped with .Value, so a model missing
    /// either throws InvalidOperationException before anything is sent.
    /// </summary>
    public ItemShippingOrderSaveContract Map(ItemShippingOrderModel model, bool linkItemsToVendor)
    {
        // Null Notes stay null here rather than becoming empty. OrderAddresses always holds
        // exactly two entries, shipping first and billing second, whatever their values.
        var result = new ItemShippingOrderSaveContract
        {
            Id = model.Id!.Value,
            ShipDate = model.ShipDate!.Value.ToSpecifyKind(),
            ShippingMethodId = model.ShippingMethod?.Id,
            TotalCost = model.TotalCost,
            TermsAndConditions = model.TermsAndConditions,
            Brands = model.Brands,
            Categories = model.Categories,
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
            PaymentTermId = model.PaymentTerm?.Id,
            TrackingNumber = model.TrackingNumber,
            Carrier = model.Carrier,
            ScacCode = model.ScacCode,
            PickupNumber = model.PickupNumber,
            LinkItemsToVendor = linkItemsToVendor,
            OrderAddresses = new List<OrderAddressDto>
            {
                model.OrderShippingAddress,
                model.OrderBillingAddress
            }
        };

        return result;
    }

    /// <summary>
    /// Builds the save contract for one line; Item and its Id must be set, and a null
    /// OrderedInGroup is sent as 0.
    /// </summary>
    public ItemShippingOrderItemSaveContract MapItem(ItemShippingOrderItemModel model)
    {
        // Each description is stamped with the line's IsVendorDescriptionSet flag. ChildItems
        // recurse through this same method, so a whole parent and child tree is converted in one
        // call.
        var result = new ItemShippingOrderItemSaveContract
        {
            Id = model.Id,
            ShippedQty = model.ShippedQty,
            ShippingAvailableQty = model.ShippingAvailable,
            OrderedQty = model.OrderedQty,
            ItemId = model.Item!.Id!.Value,
            ItemCost = model.ItemCost,
            ItemPrice = model.ItemPrice,
            PriceLevelType = model.PriceLevelType,
            OrderedInGroup = model.OrderedInGroup ?? 0,
            UnitOfMeasureId = model.UnitOfMeasure?.Id,
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
            Descriptions = model.Descriptions?.Select(x => Map(x, model.IsVendorDescriptionSet)).ToList(),
            Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
            Brands = model.Brands,
            Categories = model.Categories,
            ChildItems = model.ChildItems?.Select(MapItem).ToArray(),
            TrackingNumber = model.TrackingNumber,
            IsVendorDescriptionSet = model.IsVendorDescriptionSet,
        };

        return result;
    }

    /// <summary>
    /// Copies Text into Description and takes the vendor flag from the caller rather than from the
    /// model; EntityType is always OrderDescription.
    /// </summary>
    public OrderDescriptionDto Map(OrderDescriptionModel model, bool isSet)
    {
        return new OrderDescriptionDto
        {
            Description = model.Text,
            Id = model.Id,
            IsVendorDescriptionSet = isSet,
            DescriptionType = model.DescriptionType,
            EntityType = BusinessObjectType.OrderDescription,
            ShowAsDefault = model.ShowAsDefault,
            Bold = model.Bold,
            Italic = model.Italic,
            Underlined = model.Underlined
        };
    }

    /// <summary>
    /// Builds the editable model from a loaded DTO. Null brand and category lists become empty
    /// lists, and each note is tagged as belonging to an ItemShippingOrder.
    /// </summary>
    public ItemShippingOrderModel Map(ItemShippingOrderDto dto)
    {
        var result = new ItemShippingOrderModel
        {
            Id = dto.Id,
            Number = dto.Number,
            SaleOrderNumber = dto.SaleOrderNumber,
            CustomerPO = dto.CustomerPO,
            SaleOrderDate = dto.SaleOrderDate,
            Email = dto.Email,
            BillingAddress = dto.BillingAddress,
            ShippingAddress = dto.ShippingAddress,
            ShipDate = dto.ShipDate,
            TermsAndConditions = dto.TermsAndConditions,
            PaymentTerm = dto.PaymentTerm,
            Brands = dto.Brands?.ToList() ?? new List<BrandDto>(),
            Categories = dto.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            Notes = new(dto.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.ItemShippingOrder)) ??
                        new List<OrderNoteModel>()),
            OrderShippingAddress = MapAddress(dto, AddressType.ShippingAddress),
            OrderBillingAddress = MapAddress(dto, AddressType.Billing),
            TrackingNumber = dto.TrackingNumber,
            Carrier = dto.Carrier,
            ScacCode = dto.ScacCode,
            PickupNumber = dto.PickupNumber,
            AdvancedBilling = dto.AdvancedBilling,
            Customer = dto.Customer,
            CustomerId = dto.CustomerId,
            Vendor = dto.Vendor,
            CustomerShippingAddress = dto.CustomerShippingAddress,
            ShippingMethod = dto.ShippingMethod
        };

        // The lifted comparison is false for both a null list and an empty one, so in either case
        // Items keeps whatever the model initialises it to.
        if (dto.Items?.Count > 0)
        {
            result.Items = dto.Items.Select(MapItem).ToList();
        }

        return result;
    }

    /// <summary>
    /// Rebuilds a DTO from the model. The address strings come from the FormattedAddress of the
    /// structured order addresses, not from the model's BillingAddress and ShippingAddress strings.
    /// Items, AdvancedBilling and CustomerId are not carried over.
    /// </summary>
    public ItemShippingOrderDto MapDto(ItemShippingOrderModel model)
    {
        return new ItemShippingOrderDto
        {
            Id = model.Id,
            Number = model.Number,
            SaleOrderNumber = model.SaleOrderNumber,
            CustomerPO = model.CustomerPO,
            SaleOrderDate = model.SaleOrderDate,
            Email = model.Email,
            BillingAddress = model.OrderBillingAddress?.FormattedAddress,
            ShippingAddress = model.OrderShippingAddress?.FormattedAddress,
            ShipDate = model.ShipDate,
            TermsAndConditions = model.TermsAndConditions,
            PaymentTerm = model.PaymentTerm,
            Brands = model.Brands?.ToList() ?? new List<BrandDto>(),
            Categories = model.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            Notes = new ObservableCollection<OrderNoteDto>(model.Notes?.Select(Map) ?? new List<OrderNoteDto>()),
            TrackingNumber = model.TrackingNumber,
            Carrier = model.Carrier,
            ScacCode = model.ScacCode,
            PickupNumber = model.PickupNumber,
            Customer = model.Customer,
            Vendor = model.Vendor,
            CustomerShippingAddress = model.CustomerShippingAddress,
            ShippingMethod = model.ShippingMethod,
        };
    }

    /// <summary>
    /// Converts one loaded line. Descriptions go through Map(OrderDescriptionDto), a null tag list
    /// becomes an empty collection, and notes are tagged as ItemShippingOrderItem.
    /// </summary>
    private ItemShippingOrderItemModel MapItem(ItemShippingOrderItemDto dto)
    {
        var result = new ItemShippingOrderItemModel
        {
            Id = dto.Id,
            Item = dto.Item,
            PurchaseOrderItemId = dto.PurchaseOrderItemId,
            Descriptions = dto.Descriptions?.Select(Map).ToList(),
            Tags = new(dto.Tags?.Select(_orderTagMapper.Map) ?? new List<TagModel>()),
            OrderedQty = dto.OrderedQty,
            ShippingAvailable = dto.ShippingAvailableQty,
            ShippedQty = dto.ShippedQty,
            ItemCost = dto.ItemCost,
            TotalCost = dto.TotalCost,
            ItemPrice = dto.ItemPrice,
            TotalPrice = dto.TotalPrice,
            GroupId = dto.GroupId,
            OrderedInGroup = dto.OrderedInGroup,
            ParentId = dto.ParentId,
            PriceLevelType = dto.PriceLevelType,
            Brands = dto?.Brands?.ToList() ?? new List<BrandDto>(),
            Categories = dto?.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            Notes = new(dto.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.ItemShippingOrderItem))
                        ?? new List<OrderNoteModel>()),
            TrackingNumber = dto.TrackingNumber
        };

        // Only a non-null unit of measure is assigned, so the model's own default survives when
        // the DTO has none.
        if (dto.UnitOfMeasure is not null)
        {
            result.UnitOfMeasure = dto.UnitOfMeasure;
        }

        return result;
    }

    /// <summary>
    /// Converts a line model back to a DTO. Nullable quantities and costs fall back to 0; for
    /// example, OrderedQty null and ShippedQty 3 give OrderedQty 0 and ShippedQty 3.
    /// </summary>
    public ItemShippingOrderItemDto MapItemDto(ItemShippingOrderItemModel model)
    {
        // Tags become an empty list when null. Notes go through Map(OrderNoteModel) in this class
        // instead of the injected note mapper.
        var result = new ItemShippingOrderItemDto
        {
            Id = model.Id,
            Item = model.Item,
            PurchaseOrderItemId = model.PurchaseOrderItemId,
            Descriptions = model.Descriptions?.Select(x => Map(x, model.IsVendorDescriptionSet)).ToList(),
            Tags = model.Tags?.Select(_orderTagMapper.Map).ToList() ?? new List<OrderTagDto>(),
            OrderedQty = model.OrderedQty ?? 0,
            ShippingAvailableQty = model.ShippingAvailable ?? 0,
            ShippedQty = model.ShippedQty ?? 0,
            ItemCost = model.ItemCost ?? 0,
            TotalCost = model.TotalCost ?? 0,
            ItemPrice = model.ItemPrice,
            TotalPrice = model.TotalPrice,
            GroupId = model.GroupId,
            OrderedInGroup = model.OrderedInGroup,
            ParentId = model.ParentId,
            PriceLevelType = model.PriceLevelType,
            Brands = model?.Brands?.ToList() ?? new List<BrandDto>(),
            Categories = model?.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            Notes = new ObservableCollection<OrderNoteDto>(model.Notes?.Select(Map) ?? new List<OrderNoteDto>()),
            TrackingNumber = model.TrackingNumber
        };

        // Same guard as on load: a null unit of measure leaves the DTO's default in place.
        if (model.UnitOfMeasure is not null)
        {
            result.UnitOfMeasure = model.UnitOfMeasure;
        }

        return result;
    }

    /// <summary>
    /// Converts a note for the DTO side, with EntityType always OrderNote; the customer and vendor
    /// visibility flags are copied as they are.
    /// </summary>
    public OrderNoteDto Map(OrderNoteModel model)
    {
        return new OrderNoteDto
        {
            Id = model.Id,
            Text = model.Text,
            Internal = model.Internal,
            EntityType = BusinessObjectType.OrderNote,
            NoteReferenceType = model.NoteReferenceType,
            ToCustomer = model.ToCustomer,
            ToVendor = model.ToVendor
        };
    }

    /// <summary>
    /// A null input gives null; otherwise NameModel is constructed from the DTO.
    /// </summary>
    private NameModel? Map(NameDto? dto)
    {
        return dto != null ? new NameModel(dto) : null;
    }

    /// <summary>
    /// Both filter types share a name and both namespaces are imported, so they are fully
    /// qualified. Brand and category ids are copied into arrays, and null stays null. Skip and Take
    /// are passed through unchanged for paging.
    /// </summary>
    public OMS.Models.Shared.ItemShipping.ItemShippingOrderFilter MapFilter(OMS.Domain.Models.Filter.ItemShippingOrderFilter filter)
    {
        return new OMS.Models.Shared.ItemShipping.ItemShippingOrderFilter
        {
            ItemShippingOrderId = filter.ItemShippingOrderId,
            CustomerId = filter.CustomerId,
            VendorId = filter.VendorId,
            UserId = filter.UserId,
            ViewAll = filter.ViewAll,
            DateFrom = filter.DateFrom,
            DateTo = filter.DateTo,
            BrandIds = filter?.BrandIds?.ToArray(),
            CategoryIds = filter?.CategoryIds?.ToArray(),
            Skip = filter.Skip,
            Take = filter.Take
        };
    }

    /// <summary>
    /// Builds one row of the order list. Null brands and categories become empty lists, while null
    /// LinkedDocuments stay null.
    /// </summary>
    public ItemShippingOrderListItemModel MapListItem(ItemShippingOrderListItemDto dto)
    {
        return new ItemShippingOrderListItemModel
        {
            Id = dto.Id,
            CustomerName = dto.CustomerName,
            CustomerId = dto.CustomerId,
            CustomerDisplayName = dto.CustomerDisplayName,
            VendorName = dto.VendorName,
            Number = dto.Number,
            TotalCost = dto.TotalCost,
            TotalPrice = dto.TotalPrice,
            ShippingAddress = dto.ShippingAddress,
            Brands = dto?.Brands?.ToList() ?? new List<BrandDto>(),
            Categories = dto?.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            Date = dto.Date,
            LinkedDocuments = dto.LinkedDocuments?.Select(Map).ToList()
        };
    }

    /// <summary>
    /// Keeps only Id and Number.
    /// </summary>
    public NumberModel MapShort(NumberDto dto)
    {
        return new NumberModel
        {
            Id = dto.Id,
            Number = dto.Number
        };
    }
    
    /// <summary>
    /// Reverses the description conversion: Description becomes Text and EntityType becomes Type.
    /// The flag read here is IsCustomerDescriptionSet, not the vendor flag used when writing.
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
}
