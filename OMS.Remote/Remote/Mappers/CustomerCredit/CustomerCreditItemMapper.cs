/*
 * Converts customer credit line items between three shapes: the transport DTO, the client-side
 * model, and the save payload, along with their description records. Map(CustomerCreditItemDto)
 * builds the model, Map(CustomerCreditItemModel) turns a model back into a DTO, and Map(IList,
 * customerId) produces the array used for saving. Each item overload calls itself for child items,
 * so nested groups keep their hierarchy at every depth. Notes and tags go to the injected
 * OrderNoteMapper and OrderTagMapper, and descriptions go to the three description overloads at
 * the end. The two injected mappers are the only state the class holds.
 */
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.CustomerCredit.Save;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using System.Collections.ObjectModel;

namespace OMS.Remote.Mappers.CustomerCredit;

public class CustomerCreditItemMapper
{
    /// <summary>
    /// Shared by all three item overloads, so a change to how notes are converted affects the
    /// model, DTO and save shapes at once.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;
    private readonly OrderTagMapper _orderTagMapper;

    public CustomerCreditItemMapper(OrderNoteMapper orderNoteMapper, OrderTagMapper orderTagMapper)
    {
        _orderNoteMapper = orderNoteMapper;
        _orderTagMapper = orderTagMapper;
    }

    /// <summary>
    /// Null handling differs by collection. Descriptions stays null when the DTO has none, but
    /// Notes, Brands, Categories and Tags become empty collections. Each note is mapped with
    /// BusinessObjectType.CustomerCreditItem as its owner type. Several values are copied here but
    /// are not written back by the model-to-DTO overload: Version, SourceInvoiceId,
    /// SourceInvoiceNumber, InventoryCost, CostSource, CaseUnitOfMeasures and the AttentionNeeded
    /// fields. A round trip through both overloads therefore drops them.
    /// </summary>
    public CustomerCreditItemModel Map(CustomerCreditItemDto contract)
    {
        var model = new CustomerCreditItemModel
        {
            Id = contract.Id,
            Version = contract.Version,
            Item = contract.Item,
            Qty = contract.Qty,
            ReturnedQty = contract.ReturnedQty,
            TaxCode = contract.TaxCode,
            TaxItem = contract.TaxItem,
            InvoiceItemQty = contract.InvoiceItemQty,
            InvoiceShippedQty = contract.InvoiceShippedQty,
            InvoiceItemId = contract.InvoiceItemId,
            SourceInvoiceId = contract.SourceInvoiceId,
            SourceInvoiceNumber = contract.SourceInvoiceNumber,
            AllocatedInventoriesQty = contract.AllocatedInventoriesQty,
            ItemCost = contract.ItemCost,
            InventoryCost = contract.InventoryCost,
            CostSource = contract.InventoryCostSource,
            PriceLevelType = contract.PriceLevelType,
            Amount = contract.Amount,
            Descriptions = contract.Descriptions?.Select(Map).ToList(),
            GroupId = contract.GroupId,
            OrderedInGroup = contract.OrderedInGroup,
            UnitOfMeasure = contract.UnitOfMeasure,
            DiscountAmount = contract.DiscountAmount,
            DiscountRate = contract.DiscountRate,
            DiscountTaxable = contract.DiscountTaxable,
            DiscountAppliedToGroup = contract.DiscountAppliedToGroup,
            Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.CustomerCreditItem)) ?? []),
            RestockingFeeType = contract.RestockingFeeType,
            RestockingFeeValue = contract.RestockingFeeValue,
            FeeAppliedToGroup = contract.FeeAppliedToGroup,
            RestockingFeeTaxable = contract.RestockingFeeTaxable,
            RestockingFeeRate = contract.RestockingFeeRate,
            CanDelete = contract.CanDelete,
            Weight = contract.Weight,
            NotTrackableItemCost = contract.NotTrackableItemCost,
            NotTrackableTotalCost = contract.NotTrackableTotalCost,
            CartonCBMRule = contract.CartonCBMRule,
            CasePack = contract.CasePack,
            QtyCasePack = contract.QtyCasePack,
            CasePerPallet = contract.CasePerPallet,
            NumberOfPallets = contract.NumberOfPallets,
            IsDamaged = contract.IsDamaged,
            CaseUnitOfMeasures = contract.CaseUnitOfMeasures,
            Brands = contract.Brands?.ToList() ?? [],
            Categories = contract.Categories?.ToList() ?? [],
            Tags = new ObservableCollection<TagModel>(contract.Tags?.Select(_orderTagMapper.Map).ToList() ?? []),
            CustomData = contract.CustomData,
            DynamicDictionaryArea = contract.DynamicDictionaryArea,
            InternalUniqueId = contract.InternalUniqueId,
            AttentionNeededReason = contract.AttentionNeededReason,
            AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
            AttentionNeededUserName = contract.AttentionNeededUserName
        };

        // The assignment is guarded, so when the DTO carries no location the model keeps whatever
        // value its own initializer gave InventoryLocation.
        if (contract.InventoryLocation is not null)
        {
            model.InventoryLocation = contract.InventoryLocation;
        }

        // Each child is mapped by this same overload, so grandchildren are converted as well. A
        // null list leaves the model's ChildItems at its initial value, while an empty list
        // replaces it with an empty collection.
        if (contract.ChildItems is not null)
        {
            model.ChildItems = [.. contract.ChildItems.Select(Map)];
        }

        return model;
    }

    /// <summary>
    /// Nullable quantities and cost collapse to the type default. For example, a model with Qty
    /// null and ItemCost null yields Qty 0 and ItemCost 0 on the DTO. Unlike the forward map, Notes
    /// and Tags stay null here when the model's are null. CartonCBMRuleId is derived from the
    /// rule's Id, and the rule object itself is also sent.
    /// </summary>
    public CustomerCreditItemDto Map(CustomerCreditItemModel contract)
    {
        var dto = new CustomerCreditItemDto
        {
            Id = contract.Id,
            Item = contract.Item,
            Qty = contract.Qty ?? default,
            ReturnedQty = contract.ReturnedQty ?? default,
            TaxCode = contract.TaxCode,
            TaxItem = contract.TaxItem,
            InvoiceItemId = contract.InvoiceItemId,
            InvoiceItemQty = contract.InvoiceItemQty ?? default,
            InvoiceShippedQty = contract.InvoiceShippedQty ?? default,
            AllocatedInventoriesQty = contract.AllocatedInventoriesQty,
            CanDelete = contract.CanDelete,
            ItemCost = contract.ItemCost ?? default,
            PriceLevelType = contract.PriceLevelType,
            Amount = contract.Amount,
            Descriptions = contract.Descriptions?.Select(Map).ToList(),
            GroupId = contract.GroupId,
            OrderedInGroup = contract.OrderedInGroup,
            UnitOfMeasure = contract.UnitOfMeasure,
            DiscountAmount = contract.DiscountAmount,
            DiscountRate = contract.DiscountRate,
            DiscountTaxable = contract.DiscountTaxable,
            DiscountAppliedToGroup = contract.DiscountAppliedToGroup,
            Notes = contract.Notes?.Select(_orderNoteMapper.Map).ToList(),
            RestockingFeeType = contract.RestockingFeeType,
            RestockingFeeValue = contract.RestockingFeeValue,
            FeeAppliedToGroup = contract.FeeAppliedToGroup,
            RestockingFeeTaxable = contract.RestockingFeeTaxable,
            RestockingFeeRate = contract.RestockingFeeRate,
            Brands = contract.Brands?.ToList() ?? [],
            Categories = contract.Categories?.ToList() ?? [],
            Tags = contract.Tags?.Select(_orderTagMapper.Map).ToList(),
            Weight = contract.Weight,
            CartonCBMRule = contract.CartonCBMRule,
            CartonCBMRuleId = contract.CartonCBMRule?.Id,
            CasePack = contract.CasePack,
            QtyCasePack = contract.QtyCasePack,
            CasePerPallet = contract.CasePerPallet,
            NumberOfPallets = contract.NumberOfPallets,
            InventoryLocation = contract.InventoryLocation,
            NotTrackableItemCost = contract.NotTrackableItemCost,
            NotTrackableTotalCost = contract.NotTrackableTotalCost,
            IsDamaged = contract.IsDamaged,
            CustomData = contract.CustomData,
            DynamicDictionaryArea = contract.DynamicDictionaryArea,
            InternalUniqueId = contract.InternalUniqueId
        };

        // The count check covers both null and empty, so in either case ChildItems keeps the DTO's
        // initial value rather than being set to an empty list. For an item with two children,
        // each child is converted by this overload, which recurses again for any of its own
        // children.
        if (contract.ChildItems?.Count > 0)
        {
            dto.ChildItems = contract.ChildItems.Select(Map).ToList();
        }

        return dto;
    }

    /// <summary>
    /// Builds the save payload. Referenced entities are reduced to their ids (Item, UnitOfMeasure,
    /// TaxCode, TaxItem, InventoryLocation, CartonCBMRule), and a null reference gives a null id.
    /// Output order follows the input list. foreach needs a non-null models list, but an empty list
    /// yields an empty array.
    /// </summary>
    public CustomerCreditItemSaveModel[] Map(IList<CustomerCreditItemModel> models, long? customerId)
    {
        var dtos = new List<CustomerCreditItemSaveModel>();

        foreach (var model in models)
        {
            // Rate is taken from ItemCost, with null becoming 0. Brands and Categories are
            // assigned directly, without the ToList copy used in the other two item overloads.
            var dto = new CustomerCreditItemSaveModel
            {
                Id = model.Id,
                ItemId = model.Item?.Id,
                InvoiceItemId = model.InvoiceItemId,
                Qty = model.Qty ?? 0,
                Rate = model.ItemCost ?? 0,
                PriceLevelType = model.PriceLevelType,
                Amount = model.Amount,
                Descriptions = model.Descriptions?.Select(c => Map(c, model.IsCustomerDescriptionSet)).ToArray(),
                IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
                InternalUniqueId = model.InternalUniqueId,
                OrderedInGroup = model.OrderedInGroup,
                UnitOfMeasureId = model.UnitOfMeasure?.Id,
                TaxCodeId = model.TaxCode?.Id,
                TaxItemId = model.TaxItem?.Id,
                TaxAmount = model.TaxAmount,
                DiscountAmount = model.DiscountAmount,
                DiscountRate = model.DiscountRate,
                DiscountAppliedToGroup = model.DiscountAppliedToGroup,
                DiscountTaxable = model.DiscountTaxable,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                RestockingFeeType = model.RestockingFeeType,
                RestockingFeeValue = model.RestockingFeeValue,
                FeeAppliedToGroup = model.FeeAppliedToGroup,
                RestockingFeeTaxable = model.RestockingFeeTaxable,
                RestockingFeeRate = model.RestockingFeeRate,

                Brands = model.Brands,
                Categories = model.Categories,
                Weight = model.Weight,
                CartonCBMRuleId = model.CartonCBMRule?.Id,
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets,
                Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
                InventoryLocationId = model.InventoryLocation?.Id,
                NotTrackableItemCost = model.NotTrackableItemCost,
                NotTrackableTotalCost = model.NotTrackableTotalCost,
                IsDamaged = model.IsDamaged,
                CustomData = model.CustomData,
                DynamicDictionaryArea = model.DynamicDictionaryArea,
                CustomerCreditCostSourceDto = model.CustomerCreditCostSourceDto
            };

            // Children become a nested save array built by this same method with the same
            // customerId. An item with no children, or a null list, leaves ChildItems unset.
            if (model.ChildItems?.Count > 0)
            {
                dto.ChildItems = Map(model.ChildItems, customerId);
            }

            dtos.Add(dto);
        }
        return dtos.ToArray();
    }

    /// <summary>
    /// EntityType is always set to CustomerCreditItem, whatever Type the model holds. The
    /// customer-description flag comes from the argument. The save path relies on this overload so
    /// every description is stamped with the owning item's flag.
    /// </summary>
    public OrderDescriptionDto Map(OrderDescriptionModel model, bool isCustomerDescriptionSet) =>
        new()
        {
            Description = model.Text,
            Id = model.Id,
            DescriptionType = model.DescriptionType,
            EntityType = BusinessObjectType.CustomerCreditItem,
            IsCustomerDescriptionSet = isCustomerDescriptionSet,
            ShowAsDefault = model.ShowAsDefault,
            Bold = model.Bold,
            Italic = model.Italic,
            Underlined = model.Underlined
        };

    /// <summary>
    /// Reverses the field renames: Description becomes Text and EntityType becomes Type.
    /// Select(Map) over a description list picks this overload or the next one by element type.
    /// </summary>
    public OrderDescriptionModel Map(OrderDescriptionDto model) =>
        new()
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

    /// <summary>
    /// Unlike the two-argument overload, this one keeps the model's own Type and
    /// IsCustomerDescriptionSet. The model-to-DTO item map reaches it through Select(Map) on the
    /// model's descriptions.
    /// </summary>
    public OrderDescriptionDto Map(OrderDescriptionModel model) =>
        new()
        {
            Description = model.Text,
            Id = model.Id,
            DescriptionType = model.DescriptionType,
            EntityType = model.Type,
            IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
            ShowAsDefault = model.ShowAsDefault,
            Bold = model.Bold,
            Italic = model.Italic,
            Underlined = model.Underlined
        };
}
