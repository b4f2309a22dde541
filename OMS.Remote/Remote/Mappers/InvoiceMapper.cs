/*
 * Converts invoice data between the server's DTO and contract types and the client's model types,
 * in both directions. Reading goes from DTO to model. Saving goes from model to a slimmer contract
 * that carries related entities by Id. MapToDto goes from model back to a full DTO that carries
 * both the objects and their Ids. The many Map overloads are chosen by argument type and call one
 * another for lines, descriptions and names, with child lines mapped recursively. Notes, payments,
 * tags and linked expenses are handed to four injected mappers, which are set once in the
 * constructor and are the only state the class holds.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Invoice.Cost;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Invoice.CreateNewInvoice.Params;
using OMS.Models.Shared.Invoice.ProfitAndLoss;
using OMS.Models.Shared.Invoice.Save;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;
using OrderDescriptionDto = OMS.Models.Shared.OrderDescriptionDto;

namespace OMS.Remote.Mappers;

/// <summary>
/// Apart from reading the four mapper fields, no method reads or writes instance state. Calls
/// therefore need no set order, and a result never depends on an earlier call. Every method builds
/// and returns a new object from its argument.
/// </summary>
public class InvoiceMapper
{
    /// <summary>
    /// Converts notes in both directions. The DTO-to-model direction takes a BusinessObjectType,
    /// which this class sets to Invoice for header notes and to InvoiceItem for both invoice-line
    /// and profit-and-loss-line notes.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;

    /// <summary>
    /// Used only for the header Payment. Map is called when reading an InvoiceDto, and MapToDto
    /// when building a full DTO. The save contract built from InvoiceModel has no payment field, so
    /// payment data never passes through the save path here.
    /// </summary>
    private readonly PaymentMapper _paymentMapper;

    /// <summary>
    /// Used only by the line-level overloads, for each line's Tags. Header tag data (TagId,
    /// TagName, TagColor, TagHighlightColor) is copied as plain fields and never goes through this
    /// mapper.
    /// </summary>
    private readonly OrderTagMapper _orderTagMapper;

    /// <summary>
    /// Used only to convert a profit-and-loss line's LinkedExpenses. This class passes that
    /// collection to it without checking it for null first.
    /// </summary>
    private readonly SaleOrder.SaleOrderItemMapper _saleOrderItemMapper;

    /// <summary>
    /// The constructor stores its arguments without null checks. A missing mapper therefore shows
    /// up only later, as an exception in the first conversion that uses it.
    /// </summary>
    public InvoiceMapper(OrderNoteMapper orderNoteMapper, PaymentMapper paymentMapper, OrderTagMapper orderTagMapper, SaleOrder.SaleOrderItemMapper saleOrderItemMapper)
    {
        // The fields are readonly, so these four instances serve every call made on this object
        // for its whole lifetime.
        _orderNoteMapper = orderNoteMapper;
        _paymentMapper = paymentMapper;
        _orderTagMapper = orderTagMapper;
        _saleOrderItemMapper = saleOrderItemMapper;
    }

    /// <summary>
    /// Builds the save contract from the client model. Related entities are sent by Id only, and
    /// Notes stays null when the model has none.
    /// </summary>
    public InvoiceContract Map(InvoiceModel invoice)
    {
        // The contract reduces related entities to Ids through null-conditional access, so a
        // missing TaxItem, PaymentTerm, Warehouse, AllocationWarehouse or SalesRepresentative
        // gives a null Id. Customer and InvoiceDate are the exceptions. Customer.Id!.Value and
        // InvoiceDate!.Value throw when the Id or the date is null, and a null Customer throws as
        // well, so both must be set before a model is saved. Brands, Categories, custom data and
        // journal items are assigned from the model without conversion. OrderAddresses starts as
        // an empty collection and is filled only by the steps below.
        var result = new InvoiceContract
        {
            Id = invoice.Id,
            Number = invoice.Number,
            TermsAndConditions = invoice.TermsAndConditions,
            DiscountAmount = invoice.DiscountAmount,
            DiscountRate = invoice.DiscountRate,
            DiscountTaxable = invoice.DiscountTaxable,
            CustomerPO = invoice.CustomerPO,
            Email = invoice.Email,
            Type = invoice.Type,
            SubTotal = invoice.SubTotal,
            CustomerId = invoice.Customer.Id!.Value,
            InvoiceDate = invoice.InvoiceDate!.Value.ToSpecifyKind(),
            DueDate = invoice.DueDate?.ToSpecifyKind(),
            TaxAmount = invoice.TaxAmount,
            TaxItemId = invoice.TaxItem?.Id,
            TaxRate = invoice.TaxRate,
            Total = invoice.Total,
            PaymentTermId = invoice.PaymentTerm?.Id,
            Notes = invoice.Notes?.Select(_orderNoteMapper.Map).ToArray(),
            WarehouseId = invoice.Warehouse?.Id,
            AllocationWarehouseId = invoice.AllocationWarehouse?.Id,
            Brands = invoice.Brands,
            Categories = invoice.Categories,
            KeepShipOrder = invoice.KeepShipOrder,
            Currency = invoice.Currency,
            ExchangeRate = invoice.ExchangeRate,
            CustomDictionaries = invoice.CustomDictionaries,
            CustomFields = invoice.CustomFields,
            OrderAddresses = [],
            SalesRepId = invoice.SalesRepresentative?.Id,
            SkipSync = invoice.SkipSync,
            ShowOrderTotalOnWebAndPdf = invoice.ShowOrderTotalOnWebAndPdf,
            ShowItemAmountOnWebAndPdf = invoice.ShowItemAmountOnWebAndPdf,
            HideItemNameOnPdf = invoice.HideItemNameOnPdf,
            NotTrackableInventoryOrder = invoice.NotTrackableInventoryOrder,
            InvoiceJournalEntryItems = invoice.InvoiceJournalEntryItems,
            LandedOrderLinkedToDocuments = invoice.LandedOrderLinkedToDocuments,
            AltSalesReps = invoice.AltSalesReps
        };

        // Any code that reads addresses by position depends on shipping being added before
        // billing.
        if (invoice.OrderShippingAddress != null)
        {
            // The address object is added as the model holds it. Its AddressType is neither set
            // nor checked here, so the entry carries whatever type the model's address already
            // has.
            result.OrderAddresses.Add(invoice.OrderShippingAddress);
        }

        // Billing is checked independently of shipping. With shipping null and billing set, the
        // list has one entry and billing sits at index 0. With both null, the contract goes out
        // with an empty OrderAddresses list.
        if (invoice.OrderBillingAddress != null)
        {
            // With both addresses present, the result holds two entries: shipping at index 0 and
            // billing at index 1.
            result.OrderAddresses.Add(invoice.OrderBillingAddress);
        }

        // The returned contract is new, but collection-valued fields such as Brands, Categories,
        // CustomFields and AltSalesReps are assigned straight from the model rather than rebuilt.
        return result;
    }

    /// <summary>
    /// Builds the client model from the server DTO. Nested collections are converted, and most of
    /// them get an empty default when the server sends null.
    /// </summary>
    public InvoiceModel Map(InvoiceDto contract) => new ()
    {
        Id = contract.Id,
        Barcode = contract.Barcode,

        Number = contract.InvoiceNumber,

        Customer = contract.Customer,
        CustomerPO = contract.CustomerPO,
        CustomerPoRequired = contract.CustomerPoRequired,

        InvoiceDate = contract.InvoiceDate,
        DueDate = contract.DueDate,

        PaymentTerm = contract.PaymentTerm,

        Email = contract.Email,
        TermsAndConditions = contract.TermsAndConditions,

        CanDelete = contract.CanDelete,
        CanModify = contract.CanModify,
        CanApprove = contract.CanApprove,
        CanChangeWarehouse = contract.CanChangeWarehouse,

        SubTotal = contract.SubTotal,
        Total = contract.Total,

        OrderItems = contract.Items
            .Select(Map)
            .ToList(),
        Expenses = contract.Expenses
            .Select(Map)
            .ToList(),
        CompanyNameSettings = contract.CompanyNameSettings,
        Warehouse = contract.Warehouse,
        AllocationWarehouse = contract.AllocationWarehouse,

        Notes = contract.Notes?
            .Select(c => _orderNoteMapper.Map(c, BusinessObjectType.Invoice))
            .ToList()
            .ToObservableCollection() ?? new List<OrderNoteModel>().ToObservableCollection(),
        Type = contract.Type,
        SubStatus = contract.SubStatus,
        DiscountAmount = contract.DiscountAmount,
        DiscountRate = contract.DiscountRate,
        DiscountTaxable = contract.DiscountTaxable,
        TaxAmount = contract.TaxAmount,
        TaxRate = contract.TaxRate,
        TaxItem = contract.TaxItem,
        Brands = contract.Brands?.ToList() ?? new List<BrandDto>(),
        Categories = contract.Categories?.ToList() ?? new List<NameDescriptionDto>(),
        Currency = contract.Currency,
        OrderBillingAddress = MapAddress(contract, AddressType.Billing),
        OrderShippingAddress = MapAddress(contract, AddressType.ShippingAddress),
        ExchangeRate = contract.ExchangeRate,
        Payment = _paymentMapper.Map(contract.Payment),
        PickupDate = contract.PickupDate,
        CustomDictionaries = contract.CustomDictionaries?.ToList(),
        CustomFields = contract.CustomFields?.ToList(),
        ConsignmentOrder = contract.SubStatus == InvoiceSubStatus.Consignment,
        Refund = contract.Refund,
        OpenUserTasksCount = contract.OpenUserTasksCount,
        CompletedUserTasksCount = contract.CompletedUserTasksCount,
        TagId = contract.TagId,
        TagName = contract.TagName,
        TagColor = contract.TagColor,
        TagHighlightColor = contract.TagHighlightColor,
        AttentionNeededReasonId = contract.AttentionNeededReasonId,
        AttentionNeededReasonName = contract.AttentionNeededReasonName,
        AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription,
        AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
        AttentionNeededUserName = contract.AttentionNeededUserName,
        AttentionNeededOriginUserName = contract.AttentionNeededOriginUserName,
        SalesRepresentative = contract.SalesRep,
        CreatedFromShippingRouteId = contract.CreatedFromShippingRouteId,
        CreatedFromShippingRouteNumber = contract.CreatedFromShippingRouteNumber,
        SkipSync = contract.SkipSync,
        ShowOrderTotalOnWebAndPdf = contract.ShowOrderTotalOnWebAndPdf,
        ShowItemAmountOnWebAndPdf = contract.ShowItemAmountOnWebAndPdf,
        HideItemNameOnPdf = contract.HideItemNameOnPdf,
        CreatedBy = contract.CreatedBy,
        ShipOrderIds = contract.ShipOrderIds,
        ItemReceiptIds = contract.ItemReceiptIds,
        HasLabel = contract.HasLabel,
        NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
        IsDeleted = contract.IsDeleted,
        IsDropShip = contract.IsDropShip,
        InvoiceJournalEntryItems = contract.JournalItems,
        TotalCogs = contract.TotalCogs,
        CustomDataInfoModel = contract.CustomDataInfoModel,
        LandedCostWasAdded = contract.LandedCostWasAdded,
        LandedOrderLinkedToDocuments = contract.LandedOrderLinkedToDocuments,
        DepositPercent = contract.DepositPercent,
        DepositAmount = contract.DepositAmount,
        DepositPaidAmount = contract.DepositPaidAmount,
        LastDepositDate = contract.LastDepositDate,
        OrderPaymentTermSettings = contract.OrderPaymentTermSettings,
        AltSalesReps = contract.AltSalesReps,
        CanCreateAdvanceBillingSaleOrder = contract.CanCreateAdvanceBillingSaleOrder,
        LandedCostNotFullyApplied = contract.LandedCostNotFullyApplied,
        ShippingZones = contract.ShippingZones,
        NotTrackableInventoryOrder = contract.NotTrackableInventoryOrder,
        HasZeroRateItems = contract.HasZeroRateItems,
        SaleOrderNumbers = (contract.SaleOrderNumbers != null && contract.SaleOrderNumbers.Count > 0)
            ? contract.SaleOrderNumbers?.Select(Map).ToList()
            : new List<NameModel>()
    };

    /// <summary>
    /// This is the reverse of the DTO-to-model mapping, used where a full DTO is needed instead of
    /// the save contract. It fills both the nested objects and their Ids.
    /// </summary>
    public InvoiceDto MapToDto(InvoiceModel model)
    {
        // Unlike the contract mapping, nothing here throws on a missing customer or date.
        // CustomerId, CurrencyId and the other Ids fall back to null, and a null InvoiceDate
        // becomes DateTime.MinValue through GetValueOrDefault. Notes stays null when the model has
        // none, while Brands and Categories always get a list. SaleOrderNumbers becomes a new
        // empty list when it is null or has a Count of 0; otherwise each entry goes through
        // Map(NameModel). PaymentParts, which the reading direction never sets, is copied from the
        // model, and Payment goes through the payment mapper's MapToDto.
        var result = new InvoiceDto
        {
            Id = model.Id,
            Barcode = model.Barcode,
            InvoiceNumber = model.Number,
            Customer = model.Customer,
            CustomerPO = model.CustomerPO,
            CustomerPoRequired = model.CustomerPoRequired,
            InvoiceDate = model.InvoiceDate.GetValueOrDefault(),
            DueDate = model.DueDate,
            PaymentTerm = model.PaymentTerm,
            Email = model.Email,
            TermsAndConditions = model.TermsAndConditions,

            CanDelete = model.CanDelete,
            CanModify = model.CanModify,
            CanChangeWarehouse = model.CanChangeWarehouse,
            CanApprove = model.CanApprove,

            SubTotal = model.SubTotal,
            Total = model.Total,
            Type = model.Type,
            SubStatus = model.SubStatus,
            DiscountAmount = model.DiscountAmount,
            DiscountRate = model.DiscountRate,
            DiscountTaxable = model.DiscountTaxable,
            TaxAmount = model.TaxAmount,
            TaxRate = model.TaxRate,
            TaxItem = model.TaxItem,
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList(),
            Brands = model.Brands?.ToList() ?? new List<BrandDto>(),
            Categories = model.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            Currency = model.Currency,
            ExchangeRate = model.ExchangeRate,
            OpenUserTasksCount = model.OpenUserTasksCount,
            CompletedUserTasksCount = model.CompletedUserTasksCount,
            CustomerId = model.Customer?.Id,
            CurrencyId = model.Currency?.Id,
            PaymentTermId = model.PaymentTerm?.Id,
            TaxItemId = model.TaxItem?.Id,
            Payment = _paymentMapper.MapToDto(model.Payment),
            PaymentParts = model.PaymentParts,
            CustomDictionaries = model.CustomDictionaries,
            CustomFields = model.CustomFields,
            PickupDate = model.PickupDate,
            OrderAddresses = new List<OrderAddressDto>(),
            CompanyNameSettings = model.CompanyNameSettings,
            Refund = model.Refund,
            SalesRep = model.SalesRepresentative,
            SalesRepId = model.SalesRepresentative?.Id,
            Warehouse = model.Warehouse,
            WarehouseId = model.Warehouse?.Id,
            AllocationWarehouse = model.AllocationWarehouse,
            AllocationWarehouseId = model.AllocationWarehouse?.Id,
            SkipSync = model.SkipSync,
            ShowItemAmountOnWebAndPdf = model.ShowItemAmountOnWebAndPdf,
            HideItemNameOnPdf = model.HideItemNameOnPdf,
            ShowOrderTotalOnWebAndPdf = model.ShowOrderTotalOnWebAndPdf,
            CreatedBy = model.CreatedBy,
            HasLabel = model.HasLabel,
            ShipOrderIds = model.ShipOrderIds,
            NotTrackableInventoryOrder = model.NotTrackableInventoryOrder,
            NegativeInventorySubStatus = model.NegativeInventorySubStatus,
            CustomDataInfoModel = model.CustomDataInfoModel,
            LandedCostWasAdded = model.LandedCostWasAdded,
            LandedOrderLinkedToDocuments = model.LandedOrderLinkedToDocuments,
            AltSalesReps = model.AltSalesReps,
            CanCreateAdvanceBillingSaleOrder = model.CanCreateAdvanceBillingSaleOrder,
            LandedCostNotFullyApplied = model.LandedCostNotFullyApplied,
            ShippingZones = model.ShippingZones,
            SaleOrderNumbers = (model.SaleOrderNumbers != null && model.SaleOrderNumbers.Count > 0)
                ? model.SaleOrderNumbers?.Select(Map).ToList()
                : new List<NameDto>()
        };

        // The addresses use the same shipping-then-billing order as the contract mapping.
        // Placeholder addresses created when reading a DTO are sent back as well.
        if (model.OrderShippingAddress != null)
        {
            // A model that did not come from Map(InvoiceDto) may still have null addresses. In
            // that case the list can end up with fewer than two entries, and billing sits at index
            // 0 when shipping is missing.
            result.OrderAddresses.Add(model.OrderShippingAddress);
        }

        if (model.OrderBillingAddress != null)
        {
            result.OrderAddresses.Add(model.OrderBillingAddress);
        }

        // This method sets no line items, expenses, tag fields, attention-needed fields or deposit
        // fields. On the returned DTO those keep whatever values InvoiceDto gives them on
        // construction.
        return result;
    }

    /// <summary>
    /// Converts a server line into a client line model. Tags are read without a null check, so a
    /// line DTO with null Tags throws ArgumentNullException, unlike Notes, Brands and Categories.
    /// </summary>
    public InvoiceItemModel Map(InvoiceItemDto contract) => new()
    {
        Id = contract.Id,
        Item = contract.Item,
        Amount = contract.Amount,
        Descriptions = contract.Descriptions?
            .Select(Map)
            .ToList(),
        Rate = contract.Rate,
        Qty = contract.Qty,
        SaleOrderId = contract.SaleOrderId,
        SaleOrderNumber = contract.SaleOrderNumber,
        IsDropShip = contract.IsDropShip,
        GroupId = contract.GroupId,
        OrderedInGroup = contract.OrderedInGroup,
        TaxAmount = contract.TaxAmount,
        TaxCode = contract.TaxCode,
        TaxItem = contract.TaxItem,
        DynamicDictionaryArea = contract.DynamicDictionaryArea,
        UnitOfMeasure = contract.UnitOfMeasure,
        PurchaseOrderId = contract.PurchaseOrderId,
        PurchaseOrderNumber = contract.PurchaseOrderNumber,
        OpenUserTasksCount = contract.OpenUserTasksCount,
        ItemCost = contract.ItemCost,
        AttentionNeededReason = contract.AttentionNeededReason,
        AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
        AttentionNeededUserName = contract.AttentionNeededUserName,
        Notes = contract.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.InvoiceItem)).ToObservableCollection() ?? [],
        Brands = contract.Brands?.ToList() ?? new List<BrandDto>(),
        Categories = contract.Categories?.ToList() ?? new List<NameDescriptionDto>(),
        Tags = contract.Tags.Select(_orderTagMapper.Map).ToObservableCollection(),
        DiscountRate = contract.DiscountRate,
        DiscountAmount = contract.DiscountAmount,
        DiscountAppliedToGroup = contract.DiscountAppliedToGroup,
        DiscountTaxable = contract.DiscountTaxable,
        PriceLevelType = contract.PriceLevelType,
        OrderedQty = contract.OrderedQty,
        ShippedQty = contract.ShippedQty,
        LinkedToConsignment = contract.Consignment,
        ReturnedQty = contract.ReturnedQty,
        NotTrackableItemCost = contract.NotTrackableItemCost,
        NotTrackableTotalCost = contract.NotTrackableTotalCost,
        CasePack = contract.CasePack,
        QtyCasePack = contract.QtyCasePack,
        CasePerPallet = contract.CasePerPallet,
        NumberOfPallets = contract.NumberOfPallets,
        Weight = contract.Weight,
        CartonCBMRule = contract.CartonCBMRule,
        CaseUnitOfMeasures = contract.CaseUnitOfMeasures,
        NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
        IncludeInPDF = contract.IncludeInPDF,
        IncludeInTotal = contract.IncludeInTotal,
        IsExpenseItem = contract.IsExpenseItem,
        ActualCost = contract.ActualCost,
        ActualCostManuallyEntered = contract.ActualCostManuallyEntered,
        ExpenseActualCostByLinkedDocuments = contract.ExpenseActualCostByLinkedDocuments,
        IsSubtotal = contract.IsSubtotal,
        SubtotalDescription = contract.SubtotalDescription,
        SubtotalAmount = contract.SubtotalAmount,
        HasLinkedExpenses = contract.HasLinkedExpenses,
        CustomData = contract.CustomData,
        ExcludedFromLandedCost = contract.ExcludedFromLandedCost,
        MergeGroup = contract.MergeGroup,
        Index = contract.Index
    };

    /// <summary>
    /// Converts a line model back into a DTO. Child lines are converted recursively with this same
    /// overload, so nesting depth follows the model.
    /// </summary>
    public InvoiceItemDto Map(InvoiceItemModel model) => new()
    {
        Id = model.Id,
        Item = model.Item,
        Amount = model.Amount,
        Descriptions = model.Descriptions
            ?.Select(x => Map(x, x.IsCustomerDescriptionSet)).ToList(),
        Rate = model.Rate.GetValueOrDefault(),
        Qty = model.Qty,
        SaleOrderId = model.SaleOrderId,
        SaleOrderNumber = model.SaleOrderNumber,
        IsDropShip = model.IsDropShip,
        GroupId = model.GroupId,
        OrderedInGroup = model.OrderedInGroup,
        TaxAmount = model.TaxAmount,
        TaxCode = model.TaxCode,
        DynamicDictionaryArea = model.DynamicDictionaryArea,
        TaxItem = model.TaxItem,
        UnitOfMeasure = model.UnitOfMeasure,
        PurchaseOrderId = model.PurchaseOrderId,
        PurchaseOrderNumber = model.PurchaseOrderNumber,
        OpenUserTasksCount = model.OpenUserTasksCount,
        Notes = model.Notes?
            .Select(_orderNoteMapper.Map)
            .ToList(),
        Brands = model.Brands?.ToList() ?? new List<BrandDto>(),
        Categories = model.Categories?.ToList() ?? new List<NameDescriptionDto>(),
        DiscountRate = model.DiscountRate,
        DiscountAmount = model.DiscountAmount,
        DiscountAppliedToGroup = model.DiscountAppliedToGroup,
        DiscountTaxable = model.DiscountTaxable,
        PriceLevelType = model.PriceLevelType,
        OrderedQty = model.OrderedQty,
        ShippedQty = model.ShippedQty,
        Consignment = model.LinkedToConsignment,
        ReturnedQty = model.ReturnedQty,
        ItemId = model.Item?.Id,
        UnitOfMeasureId = model.UnitOfMeasure?.Id,
        ChildItems = model.ChildItems
            ?.Select(x => Map(x))
            .ToList(),
        IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
        TaxCodeId = model.TaxCode?.Id,
        TaxItemId = model.TaxItem?.Id,
        IsHeader = model.Item is { IsHeader: true },
        Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
        ItemType = model.Item?.Type ?? ItemType.None,
        CasePack = model.CasePack,
        QtyCasePack = model.QtyCasePack,
        CasePerPallet = model.CasePerPallet,
        NumberOfPallets = model.NumberOfPallets,
        Weight = model.Weight,
        CartonCBMRule = model.CartonCBMRule,
        CaseUnitOfMeasures = model.CaseUnitOfMeasures,
        NegativeInventorySubStatus = model.NegativeInventorySubStatus,
        IncludeInPDF = model.IncludeInPDF,
        IncludeInTotal = model.IncludeInTotal,
        IsExpenseItem = model.IsExpenseItem,
        ActualCost = model.ActualCost,
        ActualCostManuallyEntered = model.ActualCostManuallyEntered,
        ExpenseActualCostByLinkedDocuments = model.ExpenseActualCostByLinkedDocuments,
        IsSubtotal = model.IsSubtotal,
        SubtotalDescription = model.SubtotalDescription,
        SubtotalAmount = model.SubtotalAmount,
        HasLinkedExpenses = model.HasLinkedExpenses,
        CustomData = model.CustomData,
        ExcludedFromLandedCost = model.ExcludedFromLandedCost,
        MergeGroup = model.MergeGroup,
        Index = model.Index
    };

    /// <summary>
    /// Builds the save contract for a line. The same customerId is passed down to every child line
    /// through recursion.
    /// </summary>
    public InvoiceItemContract Map(
        InvoiceItemModel model,
        long? customerId) => new()
    {
        Id = model.Id,
        ItemId = model.Item?.Id,
        CustomerId = customerId,
        Descriptions = model.Descriptions?
            .Select(c => Map(c, model.IsCustomerDescriptionSet))
            .ToArray(),
        TaxCodeId = model.TaxCode?.Id,
        TaxItemId = model.TaxItem?.Id,
        TaxAmount = model.TaxAmount,
        DynamicDictionaryArea = model.DynamicDictionaryArea,
        Qty = model.Qty,
        Rate = model.Rate,
        Amount = model.Amount,
        GroupId = model.GroupId,
        OrderedInGroup = model.OrderedInGroup,
        NotTrackableItemCost = model.NotTrackableItemCost,
        NotTrackableTotalCost = model.NotTrackableTotalCost,
        DiscountRate = model.DiscountRate,
        DiscountAmount = model.DiscountAmount,
        DiscountAppliedToGroup = model.DiscountAppliedToGroup,
        DiscountTaxable = model.DiscountTaxable,
        PriceLevelType = model.PriceLevelType,
        UnitOfMeasureId = model.UnitOfMeasure?.Id,
        ChildItems = model.ChildItems?
            .Select(x => Map(x, customerId))
            .ToArray(),
        Notes = model.Notes?
            .Select(_orderNoteMapper.Map)
            .ToArray(),
        Brands = model.Brands,
        Categories = model.Categories,
        Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
        IsExpenseItem = model.IsExpenseItem,
        IncludeInPDF = model.IncludeInPDF,
        IncludeInTotal = model.IncludeInTotal,
        ActualCost = model.ActualCost,
        ActualCostManuallyEntered = model.ActualCostManuallyEntered,
        CasePack = model.CasePack,
        QtyCasePack = model.QtyCasePack,
        CasePerPallet = model.CasePerPallet,
        NumberOfPallets = model.NumberOfPallets,
        CartonCBMRuleId = model.CartonCBMRule?.Id,
        IsSubtotal = model.IsSubtotal,
        SubtotalDescription = model.SubtotalDescription,
        CustomData = model.CustomData
    };

    /// <summary>
    /// EntityType is always set to InvoiceItem, whatever Type the model holds, so a description reaching
    /// this method is saved as a line description.
    /// </summary>
    public OrderDescriptionDto Map(OrderDescriptionModel model, bool isCustomerDescriptionSet) => new()
    {
        Id = model.Id,
        Description = model.Text,
        DescriptionType = model.DescriptionType,
        EntityType = BusinessObjectType.InvoiceItem,
        IsCustomerDescriptionSet = isCustomerDescriptionSet,
        ShowAsDefault = model.ShowAsDefault,
        Bold = model.Bold,
        Italic = model.Italic,
        Underlined = model.Underlined
    };

    /// <summary>
    /// Type is taken from the DTO's EntityType, so a description read from the server keeps its
    /// origin. Writing it back through the method above resets it to Lines.
    /// </summary>
    public OrderDescriptionModel Map(OrderDescriptionDto model) => new()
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
    /// Builds one list-row model. When the DTO has an OpenBalance, that value is used. When it does
    /// not, OpenBalance is derived as TotalAmount minus PaidAmount minus WriteOffAmount, with a
    /// missing write-off counted as zero. For example, a total of 500 with 200 paid and no
    /// write-off gives 300, and a write-off of 50 makes it 250. TaxAmount likewise falls back to 0.
    /// ItemReceipts, Brands and Categories become empty lists when null. LinkedDocuments becomes a
    /// new empty list when null or empty; otherwise each entry goes through Map(NameDto).
    /// </summary>
    public InvoiceListItemModel Map(InvoiceListItemDto dto) => new()
    {
        Id = dto.Id,
        InvoiceNumber = dto.InvoiceNumber,
        CustomerId = dto.CustomerId,
        CustomerName = dto.CustomerName,
        CustomerDisplayName = dto.CustomerDisplayName,
        WarehouseName = dto.WarehouseName,
        WarehouseId = dto.WarehouseId,
        AllocationWarehouseId = dto.AllocationWarehouseId,
        DeliveryPaymentAmount = dto.DeliveryPaymentAmount,
        InvoiceDate = dto.InvoiceDate,
        Aging = dto.Aging,
        PaidAmount = dto.PaidAmount,
        OpenBalance = dto.OpenBalance ?? dto.TotalAmount - dto.PaidAmount - (dto.WriteOffAmount ?? 0),
        PaymentTermsType = dto.PaymentTermsType,
        ShippingAddress = dto.ShippingAddress,
        SaleOrderTaxItemId = dto.SaleOrderTaxItemId,
        BillingAddress = dto.BillingAddress,
        TotalAmount = dto.TotalAmount,
        SaleOrderTaxItemName = dto.SaleOrderTaxItemName,
        Type = dto.Type,
        SubStatus = dto.SubStatus,
        DueDate = dto.DueDate,
        WriteOffAmount = dto.WriteOffAmount,
        IsCheck = dto.IsCheck,
        ItemReceipts = dto.ItemReceipts ?? new List<NameDto>(),
        Brands = dto.Brands ?? new List<BrandDto>(),
        Categories = dto.Categories ?? new List<NameDescriptionDto>(),
        SaleOrderStatus = dto.SaleOrderStatus,
        CustomerPoNumber = dto.CustomerPoNumber,
        HaveCurrency = dto.HaveCurrency,
        EmailedDate = dto.EmailedDate,
        CreateDate = dto.CreateDate,
        RequestedShipDate = dto.RequestedShipDate,
        ShippedDate = dto.ShippedDate,
        EmailScheduleDate = dto.EmailScheduleDate,
        TotalWithoutTax = dto.TotalWithoutTax,
        NegativeInventorySubStatus = dto.NegativeInventorySubStatus,
        NotTrackableInventoryOrder = dto.NotTrackableInventoryOrder,
        TaxAmount = dto.TaxAmount ?? 0,
        SoTotalAmount = dto.SoTotalAmount,
        SoTotalQty = dto.SoTotalQty,
        SoQtyToShip = dto.SoQtyToShip,
        SoBalanceToShip = dto.SoBalanceToShip,
        ShippedInvoicedQty = dto.ShippedInvoicedQty,
        ShippedInvoicedAmount = dto.ShippedInvoicedAmount,
        LinkedDocuments = (dto.LinkedDocuments != null && dto.LinkedDocuments.Count > 0)
            ? dto.LinkedDocuments.Select(Map).ToList()
            : new List<NameModel>(),
        HasZeroRateItems = dto.HasZeroRateItems,
        CanBeApprovedWithZeroPrice = dto.CanBeApprovedWithZeroPrice,
        TagId = dto.TagId,
        TagName = dto.TagName,
        TagColor = dto.TagColor,
        TagHighlightColor = dto.TagHighlightColor,
        AttentionNeededReason = dto.AttentionNeededReason,
        AttentionNeededCreatedDate = dto.AttentionNeededCreatedDate,
        AttentionNeededUserName = dto.AttentionNeededUserName,
        CreatedFromShippingRouteId = dto.CreatedFromShippingRouteId,
        CreatedFromShippingRouteNumber = dto.CreatedFromShippingRouteNumber,
        HasLineAttentionNeeded = dto.HasLineAttentionNeeded,
        LineAttentionDetails = dto.LineAttentionDetails,
        OpenUserTasksCount = dto.OpenUserTasksCount,
        OpenUserTasks = dto.OpenUserTasks
    };

    /// <summary>
    /// Map(InvoiceDto) calls this twice per DTO, once for Billing and once for ShippingAddress.
    /// OrderAddresses is read without a null check, so the DTO must carry a list, even an empty
    /// one, because a null list makes FirstOrDefault throw.
    /// </summary>
    private OrderAddressDto? MapAddress(
        InvoiceDto contract,
        AddressType addressType)
    {
        // Takes the first address whose type matches, so if the server sends two billing or two
        // shipping addresses, any after the first are dropped. A billing and a shipping address
        // never compete with each other.
        var orderAddress = contract.OrderAddresses.FirstOrDefault(x => x.AddressType == addressType);

        // A matching server address is used as is. Its Name, EntityType and all other fields come
        // from the server, not from the placeholder defaults below.
        if (orderAddress != null)
        {
            return orderAddress;
        }

        // When the server has no address of this type, a placeholder is returned instead of null.
        // It carries only the customer's display name, or null when there is no customer. Because
        // of this, OrderBillingAddress and OrderShippingAddress on a model built from an
        // InvoiceDto are never null. Mapping that model back always sends both addresses,
        // placeholders included.
        return new OrderAddressDto
        {
            Name = contract.Customer?.DisplayName,
            EntityType = BusinessObjectType.Invoice,
            AddressType = addressType
        };
    }

    /// <summary>
    /// Null input gives null output, so lists mapped through these overloads can hold null entries
    /// when the source does.
    /// </summary>
    public NameModel? Map(NameDto dto) => dto == null ? null : new(dto);
    /// <summary>
    /// The reverse of the NameDto overload: it copies Id, BusinessObjectType and Name into a new
    /// NameDto. MapToDto uses it to convert SaleOrderNumbers.
    /// </summary>
    public NameDto? Map(NameModel model) => model == null ? null : new()
    {
        Id = model.Id,
        BusinessObjectType = model.BusinessObjectType,
        Name = model.Name
    };

    /// <summary>
    /// Builds an unpaid-invoice row by direct copying. No balance is derived here, so TotalAmount
    /// and PaidAmount arrive as sent, and OverdueDays comes from the server rather than being
    /// computed from InvoiceDate. LinkedDocuments follows the same null-or-empty rule as the
    /// list-row mapping, with each entry passed through Map(NameDto).
    /// </summary>
    public UnpaidInvoiceModel Map(UnpaidInvoiceDto dto) => new()
    {
        Id = dto.Id,
        InvoiceNumber = dto.InvoiceNumber,
        CustomerName = dto.CustomerName,
        InvoiceDate = dto.InvoiceDate,
        Terms = dto.Terms,
        PaidAmount = dto.PaidAmount,
        TotalAmount = dto.TotalAmount,
        PaymentTermsType = dto.PaymentTermsType,
        OverdueDays = dto.OverdueDays,
        IsCheck = dto.IsCheck,
        LinkedDocuments = (dto.LinkedDocuments != null && dto.LinkedDocuments.Count > 0)
            ? dto.LinkedDocuments.Select(Map).ToList()
            : new List<NameModel>(),
    };

    /// <summary>
    /// TotalAmount is exposed as OriginalAmount.
    /// </summary>
    public OpenInvoiceInfoModel Map(OpenInvoiceInfoDto dto) => new()
    {
        Id = dto.Id,
        InvoiceDate = dto.InvoiceDate,
        OpenBalance = dto.OpenBalance,
        InvoiceNumber = dto.InvoiceNumber,
        OriginalAmount = dto.TotalAmount
    };

    /// <summary>
    /// Copies an InvoiceInfo into its model field by field, with no conversion or defaults. This
    /// includes QBId, QBSyncToken, Error and ErrorReason. The model's InvoiceDate is therefore set
    /// straight from the source and is replaced with a default only when the model is later turned
    /// into a bulk-create row.
    /// </summary>
    public InvoiceInfoModel Map(InvoiceInfo invoice) => new()
    {
        Id = invoice.Id,
        CustomerId = invoice.CustomerId,
        Customer = invoice.Customer,
        InvoiceNumber = invoice.InvoiceNumber,
        InvoiceType = invoice.InvoiceType,
        InvoiceDate = invoice.InvoiceDate,
        WarehouseId = invoice.WarehouseId,
        Warehouse = invoice.Warehouse,
        ItemId = invoice.ItemId,
        ItemName = invoice.ItemName,
        ItemQty = invoice.ItemQty,
        ItemPrice = invoice.ItemPrice,
        ItemAmount = invoice.ItemAmount,
        TaxItemId = invoice.TaxItemId,
        TaxCodeId = invoice.TaxCodeId,
        TaxRate = invoice.TaxRate,
        OpenBalance = invoice.OpenBalance,
        QBId = invoice.QBId,
        QBSyncToken = invoice.QBSyncToken,
        Error = invoice.Error,
        ErrorReason = invoice.ErrorReason
    };

    /// <summary>
    /// A missing invoice date becomes DateTime's default value. Fields such as Error and
    /// ErrorReason are not carried into the bulk-create row.
    /// </summary>
    public BulkCreateInvoicesModel Map(InvoiceInfoModel model) => new()
    {
        Customer = model.Customer,
        CustomerId = model.CustomerId,
        Id = model.Id,
        InvoiceDate = model.InvoiceDate.GetValueOrDefault(),
        InvoiceNumber = model.InvoiceNumber,
        InvoiceType = model.InvoiceType,
        ItemAmount = model.ItemAmount,
        TaxItemId = model.TaxItemId,
        TaxCodeId = model.TaxCodeId,
        TaxRate = model.TaxRate,
        ItemId = model.ItemId,
        ItemName = model.ItemName,
        ItemPrice = model.ItemPrice,
        ItemQty = model.ItemQty,
        OpenBalance = model.OpenBalance,
        QBId = model.QBId,
        QBSyncToken = model.QBSyncToken,
        Warehouse = model.Warehouse,
        WarehouseId = model.WarehouseId
    };

    /// <summary>
    /// Copies the header fields of a profit-and-loss result. ProfitAndLossItems starts as a new
    /// empty list and is not filled from the DTO here. The list overload below converts line DTOs
    /// on its own, and this method does not call it.
    /// </summary>
    public InvoiceProfitAndLossModel Map(InvoiceProfitAndLossDto dto) => new()
    {
        OrderId = dto.OrderId,
        Number = dto.Number,
        Status = dto.Status,
        ProfitAndLossItems = new List<InvoiceProfitAndLossItemModel>(),
        Customer = dto.Customer,
        Summary = dto.Summary,
    };

    /// <summary>
    /// Maps profit-and-loss lines one by one, keeping the order they came in.
    /// </summary>
    public List<InvoiceProfitAndLossItemModel> Map(IList<InvoiceProfitAndLossItemDto>? contracts)
    {
        // A null input becomes an empty list, so callers can assign the result without a null
        // check.
        if (contracts == null)
        {
            // Each call returns its own new list, so the caller owns the result and can add to it
            // without affecting any other call's output.
            return new List<InvoiceProfitAndLossItemModel>();
        }

        var results = new List<InvoiceProfitAndLossItemModel>();
        // Each DTO line maps to exactly one model, so the result has the same count as the input.
        // Descriptions go through Map(OrderDescriptionDto), which keeps the server's EntityType.
        // Notes are tagged as InvoiceItem and get an empty collection when null.
        // ActualCostDocuments is copied into a new list, or becomes an empty one when null.
        // LinkedExpenses is handed to the sale-order line mapper unchecked.
        foreach (var contract in contracts)
        {
            // Id is dereferenced with the null-forgiving operator. A line without an Id throws
            // InvalidOperationException, and that aborts the whole list rather than skipping the
            // one line.
            var result = new InvoiceProfitAndLossItemModel
            {
                Id = contract.Id!.Value,
                Item = contract.Item,
                Qty = contract.Qty,
                UnitOfMeasure = contract.UnitOfMeasure,
                EstimateCost = contract.EstimateCost,
                ActualCost = contract.ActualCost,
                EstimateLabor = contract.EstimateLabor,
                ActualLabor = contract.ActualLabor,
                TotalLinkExpense = contract.TotalLinkExpense,
                Commission = contract.Commission,
                SalePrice = contract.SalePrice,
                Descriptions = contract.Descriptions
                    ?.Select(Map)
                    .ToList(),
                DiscountRate = contract.DiscountRate,
                GroupId = contract.GroupId,
                OrderedInGroup = contract.OrderedInGroup,
                Notes = contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.InvoiceItem)).ToObservableCollection() ?? [],
                ActualCostDocuments = contract.ActualCostDocuments?.ToList() ?? new List<ActualCostDocumentModel>(),
                LinkedExpenses = _saleOrderItemMapper.Map(contract.LinkedExpenses),
                LandedCostLinkedToOrderItemDocument = contract.LandedCostLinkedToOrderItemDocument,
                DiscountAmount = contract.DiscountAmount,
                InvoiceId = contract.InvoiceId,
                InvoiceStatus = contract.InvoiceStatus,
                IsExpenseItem = contract.IsExpenseItem,
                SaleOrderItemId = contract.SaleOrderItemId,
                IsGroupHeader = contract.IsGroupHeader,
                TotalAmount = contract.TotalAmount,
                ChannelName = contract.ChannelName
            };

            // Lines are appended in input order, so the model at position n comes from the DTO at
            // position n.
            results.Add(result);
        }

        // An empty input list gives an empty result, just as a null input does, so a caller cannot
        // tell the two cases apart from the return value.
        return results;
    }
}
