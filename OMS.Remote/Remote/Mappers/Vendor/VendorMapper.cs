/*
 * Converts vendor data in both directions between the transfer types (the Dto and Contract
 * classes) and the model types, for vendors, contact cards, contact groups, email settings, rate
 * margins, transactions and vendor-item links. Inbound conversions copy resolved objects such as
 * payment term, vendor type, warehouse and templates as they are. Outbound conversions reduce
 * those objects to their ids, so a round trip is not symmetric. Recent transactions and order
 * notes are handed to two injected mappers, and the class keeps no other state. Methods differ on
 * null collections: some return empty lists, some keep null, and some do not guard at all.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Domain.Models.VendorItems;

using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Vendor.ContactCard;


namespace OMS.Remote.Mappers.Vendor;

/// <summary>
/// Holds only the two helper mappers set in the constructor and keeps no per-call state, so one
/// instance can serve repeated calls.
/// </summary>
public class VendorMapper
{
    /// <summary>
    /// Used only by the vendor summary conversion to turn each recent transaction.
    /// </summary>
    private readonly RecentTransactionMapper _recentTransactionMapper;
    /// <summary>
    /// Used only by the linked-item conversion to turn each note.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;

    /// <summary>
    /// Both helpers are stored without a null check, and a missing one only fails when a method
    /// that uses it runs.
    /// </summary>
    public VendorMapper(RecentTransactionMapper recentTransactionMapper, OrderNoteMapper orderNoteMapper)
    {
        _recentTransactionMapper = recentTransactionMapper;
        _orderNoteMapper = orderNoteMapper;
    }

    /// <summary>
    /// Builds a model from the vendor DTO field by field. A few fields are renamed on the way:
    /// BillingAddress and ShippingAddress become the Display address fields, and PaymentTermId
    /// becomes PaymentTermsTypeId. RateMargins goes through a list overload, so a null list arrives
    /// as an empty list.
    /// </summary>
    public VendorModel Map(VendorDto contract)
    {
        var result = new VendorModel
        {
            Id = contract.Id,
            FirstName = contract.FirstName,
            MiddleName = contract.MiddleName,
            LastName = contract.LastName,
            Email = contract.Email,
            CCEmails = contract.CCEmails,
            WorkPhone = contract.WorkPhone,
            MobilePhone = contract.MobilePhone,
            Website = contract.Website,
            DisplayName = contract.DisplayName,
            VendorCode = contract.VendorCode,
            CompanyName = contract.CompanyName,
            AccountNumber = contract.AccountNumber,
            UseVendorMainSettingsInPdf = contract.UseVendorMainSettingsInPdf,

            BillingAddressCountry = contract.BillingAddressCountry,
            BillingAddressState = contract.BillingAddressState,
            BillingAddressCity = contract.BillingAddressCity,
            BillingAddressStreet = contract.BillingAddressStreet,
            BillingAddressStreet2 = contract.BillingAddressStreet2,
            BillingAddressStreet3 = contract.BillingAddressStreet3,
            BillingAddressZip = contract.BillingAddressZip,
            BillingAddressNote = contract.BillingAddressNote,
            BillingAddressZoneId = contract.BillingAddressZoneId,
            BillingAddressZone = contract.BillingAddressZone,
            DisplayBillingAddress = contract.BillingAddress,

            ShippingAddressCountry = contract.ShippingAddressCountry,
            ShippingAddressState = contract.ShippingAddressState,
            ShippingAddressCity = contract.ShippingAddressCity,
            ShippingAddressStreet = contract.ShippingAddressStreet,
            ShippingAddressStreet2 = contract.ShippingAddressStreet2,
            ShippingAddressStreet3 = contract.ShippingAddressStreet3,
            ShippingAddressZip = contract.ShippingAddressZip,
            ShippingAddressNote = contract.ShippingAddressNote,
            DisplayShippingAddress = contract.ShippingAddress,

            PaymentTermsTypeId = contract.PaymentTermId,
            PaymentTerm = contract.PaymentTerm,
            VendorType = contract.VendorType,
            UseBillingAddressAsShippingAddress = contract.UseBillingAddressAsShippingAddress,
            AcknowledgementType = contract.AcknowledgementType,
            Notes = contract.Notes,
            CompanyInfoSettingId = contract.CompanyInfoSettingId,


            PurchaseOrderEmailTemplate = contract.PurchaseOrderEmailTemplate,
            AvailableOrderTemplate = contract.AvailableOrderTemplate,
            QuoteRateTemplate = contract.QuoteRateTemplate,
            Balance = contract.Balance,
            AvailableCredit = contract.AvailableCredit,

            ItemDiscountDefault = contract.ItemDiscountDefault,
            Consignment = contract.Consignment,
            RateMargins = Map(contract.RateMargins),
            OverrideNumberGenerationSettings = contract.OverrideNumberGenerationSettings,
            NumberGenerationSettings = contract.NumberGenerationSettings,
            IsInactive = contract.IsInactive,
            IsInternal = contract.IsInternal,
            Warehouse = contract.Warehouse,
            DisplayCustomerNameOnPurchaseOrderNote = contract.DisplayCustomerNameOnPurchaseOrderNote,
            ExcludeFromCostHistory = contract.ExcludeFromCostHistory,
            FreightVendor = contract.FreightVendor,
            CashPayoutVendor = contract.CashPayoutVendor,
            SystemToSystemWarehouse = contract.SystemToSystemWarehouse,
            FulfillmentColorValue = contract.FulfillmentColorValue,
        };

        return result;
    }

    /// <summary>
    /// Builds the outbound contract, which carries ids where the model holds objects. PaymentTerm,
    /// VendorType, Warehouse and the three templates each become their Id, or null when the object
    /// is absent. Balance, AvailableCredit, ItemDiscountDefault, the display addresses and the
    /// billing zone object are not sent.
    /// </summary>
    public VendorContract Map(VendorModel model)
    {
        // OpeningBalance falls back to 0 when unset. RateMargins is never null here because the
        // list overload returns an empty list for null, though a null entry in the list stays a
        // null element of the array.
        var result = new VendorContract
        {
            Id = model.Id,
            FirstName = model.FirstName,
            MiddleName = model.MiddleName,
            LastName = model.LastName,
            Email = model.Email,
            CCEmails = model.CCEmails,
            WorkPhone = model.WorkPhone,
            MobilePhone = model.MobilePhone,
            Website = model.Website,
            DisplayName = model.DisplayName,
            VendorCode = model.VendorCode,
            CompanyName = model.CompanyName,
            AccountNumber = model.AccountNumber,
            PaymentTermId = model.PaymentTerm?.Id,
            VendorTypeId = model.VendorType?.Id,
            UseVendorMainSettingsInPdf = model.UseVendorMainSettingsInPdf,
            BillingAddressCountry = model.BillingAddressCountry,
            BillingAddressState = model.BillingAddressState,
            BillingAddressCity = model.BillingAddressCity,
            BillingAddressStreet = model.BillingAddressStreet,
            BillingAddressStreet2 = model.BillingAddressStreet2,
            BillingAddressStreet3 = model.BillingAddressStreet3,
            BillingAddressZip = model.BillingAddressZip,
            BillingAddressNote = model.BillingAddressNote,
            BillingAddressZoneId = model.BillingAddressZoneId,
            ShippingAddressCountry = model.ShippingAddressCountry,
            ShippingAddressState = model.ShippingAddressState,
            ShippingAddressCity = model.ShippingAddressCity,
            ShippingAddressStreet = model.ShippingAddressStreet,
            ShippingAddressStreet2 = model.ShippingAddressStreet2,
            ShippingAddressStreet3 = model.ShippingAddressStreet3,
            ShippingAddressZip = model.ShippingAddressZip,
            ShippingAddressNote = model.ShippingAddressNote,
            UseBillingAddressAsShippingAddress = model.UseBillingAddressAsShippingAddress,
            AcknowledgementType = model.AcknowledgementType,
            Notes = model.Notes,
            OpeningBalance = model.OpeningBalance.GetValueOrDefault(),
            PurchaseOrderTemplateId = model.PurchaseOrderEmailTemplate?.Id,
            QuoteRateTemplateId = model.QuoteRateTemplate?.Id,
            AvailableOrderTemplateId = model.AvailableOrderTemplate?.Id,
            Consignment = model.Consignment,
            RateMargins = Map(model.RateMargins).ToArray(),
            OverrideNumberGenerationSettings = model.OverrideNumberGenerationSettings,
            NumberGenerationSettings = model.NumberGenerationSettings,
            IsInactive = model.IsInactive,
            IsInternal = model.IsInternal,
            WarehouseId = model.Warehouse?.Id,
            ExcludeFromCostHistory = model.ExcludeFromCostHistory,
            FreightVendor = model.FreightVendor,
            CashPayoutVendor = model.CashPayoutVendor,
            CompanyInfoSettingId = model.CompanyInfoSettingId,
            DisplayCustomerNameOnPurchaseOrderNote = model.DisplayCustomerNameOnPurchaseOrderNote,
            SystemToSystemWarehouse = model.SystemToSystemWarehouse,
            FulfillmentColorValue = model.FulfillmentColorValue,
        };

        return result;
    }

    /// <summary>
    /// VendorIds stays null when the model has none rather than becoming an empty array. The
    /// remaining filter flags are copied unchanged.
    /// </summary>
    public VendorContactCardFilter MapFilter(VendorContactCardFilterModel model)
    {
        return new VendorContactCardFilter
        {
            VendorIds = model.VendorIds?.ToArray(),
            Name = model.Name,
            PurchaseOrder = model.PurchaseOrder,
            ItemReceipt = model.ItemReceipt,
            Credit = model.Credit,
            Bill = model.Bill,
            SettingType = model.SettingType
        };
    }

    /// <summary>
    /// Uses PaymentTermsType for PaymentTerm. ResentTransactions has no null guard, and
    /// Enumerable.Select throws ArgumentNullException when it is null. Each entry is converted by
    /// the recent-transaction mapper.
    /// </summary>
    public VendorSummaryTransactionModel Map(VendorSummaryTransactionDto contract)
    {
        var result = new VendorSummaryTransactionModel()
        {
            Id = contract.Id,
            AccountNumber = contract.AccountNumber,
            WorkPhone = contract.WorkPhone,
            MobilePhone = contract.MobilePhone,
            Note = contract.Note,
            PaymentTerm = contract.PaymentTermsType,
            ResentTransations = contract.ResentTransactions
                    .Select(_recentTransactionMapper.Map).ToList()
        };

        return result;
    }

    /// <summary>
    /// Flattens each contact group into a group-info model with Id, IdForSave, IsAdministrator and
    /// Name. VendorContactGroups is not null-guarded, so a null collection throws from Select.
    /// </summary>
    public VendorContactCardModel MapContactCard(VendorContactCardDto contract)
    {
        var result = new VendorContactCardModel
        {
            Id = contract.Id,
            ContactName = contract.ContactName,
            Title = contract.Title,
            Phone = contract.Phone,
            Mobile = contract.Mobile,
            Fax = contract.Fax,
            Email = contract.Email,
            ItemReceipt = contract.ItemReceipt,
            PO = contract.PO,
            Credit = contract.Credit,
            Bill = contract.Bill,
            VendorReport = contract.VendorReport,
            VendorId = contract.VendorId,
            GroupInfos = contract.VendorContactGroups.Select(x => new VendorContactCardGroupInfoModel
            {
                Id = x.Id,
                IdForSave = x.IdForSave,
                IsAdministrator = x.IsAdministrator,
                Name = x.Name
            }).ToList()
        };

        return result;
    }

    /// <summary>
    /// Group is built only when VendorContactGroupId has a value. For example, an id of null gives
    /// Group = null even if VendorContactGroupName is set, while any non-null id pairs it with that
    /// name.
    /// </summary>
    public VendorContactCardShortModel MapContactCard(VendorContactCardShortDto contract)
    {
        var result = new VendorContactCardShortModel
        {
            Id = contract.Id,
            ContactName = contract.ContactName,
            Title = contract.Title,
            Email = contract.Email,
            CheckedByDefault = contract.CheckedByDefault,
            OwnerId = contract.OwnerId,
            Group = contract.VendorContactGroupId == null ? null : new NameModel
            {
                Id = contract.VendorContactGroupId,
                Name = contract.VendorContactGroupName
            }
        };

        return result;
    }

    /// <summary>
    /// The card's IdForSave must hold a value, because the explicit cast to Guid fails on null.
    /// Group infos are handled more loosely: a null GroupInfos list stays null, and a group with no
    /// IdForSave is sent with Guid.Empty instead of failing.
    /// </summary>
    public VendorContactCardDto MapContactCardDto(VendorContactCardModel model)
    {
        var result = new VendorContactCardDto
        {
            Id = model.Id,
            IdForSave = (Guid)model.IdForSave,
            ContactName = model.ContactName,
            Title = model.Title,
            Phone = model.Phone,
            Mobile = model.Mobile,
            Fax = model.Fax,
            Email = model.Email,
            ItemReceipt = model.ItemReceipt,
            PO = model.PO,
            Credit = model.Credit,
            Bill = model.Bill,
            VendorReport = model.VendorReport,
            VendorId = model.VendorId,
            VendorContactGroups = model.GroupInfos?.Select(x => new VendorContactCardGroupInfoDto
            {
                Id = x.Id,
                IdForSave = (Guid)(x.IdForSave ?? Guid.Empty),
                Name = x.Name,
                IsAdministrator = x.IsAdministrator
            }).ToArray()
        };

        return result;
    }

    /// <summary>
    /// Neither UnassignedItemIds nor Items is null-guarded, so a null in either throws. Each item
    /// goes through the Map overload that matches its type.
    /// </summary>
    public LinkVendorToItemsModel Map(LinkedVendorItemsSaveModel vendorItemsSaveModel)
    {
        return new LinkVendorToItemsModel
        {
            VendorId = vendorItemsSaveModel.VendorId,
            Discount = vendorItemsSaveModel.Discount,
            UnassignedItemIds = vendorItemsSaveModel.UnassignedItemIds.ToArray(),
            Items = vendorItemsSaveModel.Items.Select(Map).ToArray()
        };
    }

    /// <summary>
    /// The fully qualified names are needed because both imported namespaces declare a
    /// LinkedItemVendorModel. The domain item becomes the shared one here.
    /// </summary>
    public OMS.Models.Shared.Item.VendorItem.LinkedItemVendorModel Map(OMS.Domain.Models.VendorItems.LinkedItemVendorModel model)
    {
        // ListCost is carried into ItemVendorCost. Notes stays null when absent, and each note is
        // otherwise converted by the order-note mapper.
        return new OMS.Models.Shared.Item.VendorItem.LinkedItemVendorModel
        {
            Id = model.Id,
            ItemVendorCost = model.ListCost,
            CustomDescription = model.CustomDescription,
            Notes = model.Notes?.Select(x => _orderNoteMapper.Map(x)).ToList(),
            Discount = model.Discount,
            ItemId = model.ItemId,
            ManufacturingSku = model.ManufacturingSku,
            VendorItemGroupId = model.VendorItemGroupId
        };
    }

    /// <summary>
    /// Returns a new empty list for a null input, so callers can call ToArray or enumerate without
    /// checking. Each element goes through the single-margin overload below.
    /// </summary>
    public IList<VendorRateMargin> Map(IList<VendorRateMarginModel> models)
    {
        if (models == null)
            return new List<VendorRateMargin>();

        return models.Select(Map).ToList();
    }

    /// <summary>
    /// Mirrors the overload above in the other direction, including the empty list for null.
    /// </summary>
    public IList<VendorRateMarginModel> Map(IList<VendorRateMargin> dtos)
    {
        if (dtos == null)
            return new List<VendorRateMarginModel>();

        return dtos.Select(Map).ToList();
    }

    /// <summary>
    /// Returns null for a null margin, which lets the list overloads keep nulls inside a list. All
    /// seven fields are copied, including OverrideVendorMarkup and SaleOrderItemId.
    /// </summary>
    public VendorRateMarginModel? Map(VendorRateMargin? dto)
    {
        if (dto is null)
            return null;

        return new VendorRateMarginModel
        {
            Id = dto.Id,
            PriceLevelId = dto.PriceLevelId,
            PriceLevelType = dto.PriceLevelType,
            VendorId = dto.VendorId,
            Percent = dto.Percent,
            OverrideVendorMarkup = dto.OverrideVendorMarkup,
            SaleOrderItemId = dto.SaleOrderItemId
        };
    }

    /// <summary>
    /// Carries only five fields. OverrideVendorMarkup and SaleOrderItemId are not sent, and an
    /// unset Percent becomes 0. For example, a model with Percent = null produces a margin with
    /// Percent = 0.
    /// </summary>
    public VendorRateMargin? Map(VendorRateMarginModel? model)
    {
        if (model is null)
            return null;

        return new VendorRateMargin
        {
            Id = model.Id,
            PriceLevelId = model.PriceLevelId,
            PriceLevelType = model.PriceLevelType,
            VendorId = model.VendorId,
            Percent = model.Percent.GetValueOrDefault(),
        };
    }

    /// <summary>
    /// Copies every transaction field one to one with no renaming or defaults, so null values pass
    /// through as null.
    /// </summary>
    public VendorTransactionModel Map(VendorTransactionDto dto)
    {
        var result = new VendorTransactionModel
        {
            Id = dto.Id,
            Name = dto.Name,
            Type = dto.Type,
            VendorId = dto.VendorId,
            VendorName = dto.VendorName,
            ReferenceNumber = dto.ReferenceNumber,
            Date = dto.Date,
            Memo = dto.Memo,
            Total = dto.Total,
            OpenBalance = dto.OpenBalance,
            Status = dto.Status,
            Aging = dto.Aging,
            DueDate = dto.DueDate,
            LastEmailDate = dto.LastEmailDate,
            EmailScheduleDate = dto.EmailScheduleDate,
            IsFailedEmail = dto.IsFailedEmail,
            DepositDue = dto.DepositDue,
            LinkedSlt = dto.LinkedSlt,
            LinkedPurchaseOrders = dto.LinkedPurchaseOrders,
        };

        return result;
    }

    /// <summary>
    /// Treats a plain id and name pair as a contact group.
    /// </summary>
    public VendorContactGroupModel Map(NameDto dto)
    {
        return new VendorContactGroupModel
        {
            Id = dto.Id,
            Name = dto.Name
        };
    }

    /// <summary>
    /// Copies the send flags, setting type and card id as they are.
    /// </summary>
    public VendorContactCardEmailSettingModel Map(VendorContactCardEmailSettingDto dto)
    {
        return new VendorContactCardEmailSettingModel
        {
            Id = dto.Id,
            SendEmail = dto.SendEmail,
            SendText = dto.SendText,
            SettingType = dto.SettingType,
            VendorContactCardId = dto.VendorContactCardId
        };
    }

    /// <summary>
    /// As with the contact card, IdForSave must hold a value because the cast to Guid has no
    /// fallback. This differs from the group infos inside MapContactCardDto, which substitute
    /// Guid.Empty.
    /// </summary>
    public VendorContactGroupDto Map(VendorContactGroupModel model)
    {
        return new VendorContactGroupDto
        {
            Id = model.Id,
            IdForSave = (Guid)model.IdForSave,
            Name = model.Name
        };
    }

    /// <summary>
    /// Unlike the inbound direction, this also sends VendorContactCardIdForSave alongside
    /// VendorContactCardId.
    /// </summary>
    public VendorContactCardEmailSettingDto Map(VendorContactCardEmailSettingModel model)
    {
        return new VendorContactCardEmailSettingDto
        {
            Id = model.Id,
            VendorContactCardId = model.VendorContactCardId,
            VendorContactCardIdForSave = model.VendorContactCardIdForSave,
            SendText = model.SendText,
            SendEmail = model.SendEmail,
            SettingType = model.SettingType
        };
    }
}
