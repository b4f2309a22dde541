/*
 * Defines the column layouts of Excel upload templates and the row limits checked for each upload
 * kind. GetPropertyTypes switches on the upload kind and passes the company settings, custom order
 * data, form-builder settings and dynamic dictionaries on to one private builder. That builder
 * returns a new ordered list of ExcelPropertyType entries, each giving header text, bound property
 * name, value type and flags such as required or grouped. The item builders take their columns
 * from form-builder fields through TryAddPropertyByFormBuilder and
 * TryAddPriceLevelPropertyByFormBuilder, and several builders call InsertCustomColumns before
 * appending the Error and Error Reason pair. GetValidationModel works apart from the builders and
 * only sets limits or messages; neither path keeps state between calls.
 */
using OMS.Domain.Models;
using OMS.Locators;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Resources;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.ViewModels.Core.Settings.FormBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Helpers.Excel;

/// <summary>
/// A static class of extension methods on ExcelUploadObjectType with no fields of its own, so every
/// call builds its lists and its model anew. Besides its arguments it reads the Dictionary resource
/// text and the price level names from DependencyLocator.PriceLevels.
/// </summary>
public static class ExcelTypeHelper
{
    /// <summary>
    /// Maps an upload kind to its ordered column list. Order matters because it sets the template
    /// layout and the place where custom columns are inserted. An unlisted kind throws
    /// NotImplementedException.
    /// </summary>
    public static IList<ExcelPropertyType> GetPropertyTypes(
            this ExcelUploadObjectType type,
            CompanySettingsDto settings,
            bool getErrorColumn = true,
            ExcelCustomOrderDataModel customOrderData = null,
            IFormBuilderSettingsViewModel formBuilderSettingsViewModel = null,
            IList<DynamicDictionaryInfoDto> dynamicDictionaries = null) =>
        type switch
        {
            ExcelUploadObjectType.ItemAsSaleOrder => GetSaleOrderItemPropertyTypes(customOrderData),
            ExcelUploadObjectType.SaleOrder => GetSaleOrderPropertyTypes(settings, getErrorColumn),
            ExcelUploadObjectType.VendorItem => GetVendorItemPropertyTypes(settings),
            ExcelUploadObjectType.SaleOrderRequirementItem => GetSaleOrderRequirementItem(),
            ExcelUploadObjectType.PurchaseOrder => GetPurchaseOrderPropertyTypes(formBuilderSettingsViewModel),
            ExcelUploadObjectType.Item => GetItemPropertyTypes(settings, customOrderData, getErrorColumn, formBuilderSettingsViewModel),
            ExcelUploadObjectType.ItemFromQb => GetItemFromQbPropertyTypes(settings, customOrderData, getErrorColumn, formBuilderSettingsViewModel, dynamicDictionaries),
            ExcelUploadObjectType.TransactionOrder => GetTransactionOrderPropertyTypes(),
            ExcelUploadObjectType.Customer => GetCustomerPropertyTypes(false, getErrorColumn),
            ExcelUploadObjectType.CustomerWithOpenBalance => GetCustomerPropertyTypes(true, getErrorColumn),
            ExcelUploadObjectType.CustomerItems => GetCustomerItemsPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.CustomerContacts => GetCustomerContactsPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.CustomerCredit => GetCustomerCreditPropertyTypes(settings.CustomerCreditSalesRepIsMandatory, getErrorColumn),
            ExcelUploadObjectType.Vendor => GetVendorPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.InventoryAdjustment => GetInventoryAdjustmentPropertyTypes(formBuilderSettingsViewModel),
            ExcelUploadObjectType.Invoice => GetInvoicePropertyTypes(getErrorColumn),
            ExcelUploadObjectType.ItemAsInvoice => GetInvoiceItemPropertyTypes(),
            ExcelUploadObjectType.AmazonPayment => GetAmazonPaymentPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.ItemReceipt => GetItemReceiptItemPropertyTypes(),
            ExcelUploadObjectType.BulkUpdateItemPrice => GetBulkUpdateItemPricePropertyTypes(),
            ExcelUploadObjectType.Payment => GetPaymentPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.Bill => GetBillPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.VendorCredit => GetVendorCreditPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.PurchaseOrderList => GetPurchaseOrderListPropertyTypes(settings, getErrorColumn),
            ExcelUploadObjectType.ArchiveItem => GetArchiveItemPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.Dimensions => GetDimensionsPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.DiscountCampaignCustomers => GetDiscountCampaignCustomersPropertyTypes(),
            ExcelUploadObjectType.ItemAsTransferOrder => GetTransferOrderItemPropertyTypes(formBuilderSettingsViewModel),
            ExcelUploadObjectType.LotSerialNumberCatalog => GetLotSerialNumberCatalogPropertyTypes(),
            ExcelUploadObjectType.ShipSaleOrderByExcel => GetShipSaleOrderByExcelPropertyTypes(getErrorColumn),
            ExcelUploadObjectType.TaxItem => GetTaxItemExcelPropertyTypes(),
            ExcelUploadObjectType.TaxSettingOrderLevel => GetTaxSettingOrderLevelExcelPropertyTypes(),
            ExcelUploadObjectType.TaxSettingItemLevel => GetTaxSettingItemLevelExcelPropertyTypes(),
            _ => throw new NotImplementedException()
        };

    /// <summary>
    /// Returns the row limit or locked-file message for each upload kind. Kinds not listed keep the
    /// defaults of a new ValidationExcelModel.
    /// </summary>
    public static ValidationExcelModel GetValidationModel(this ExcelUploadObjectType type)
    {
        // A new model is created on each call, so a change a caller makes to the returned limits
        // does not carry over into later calls.
        var model = new ValidationExcelModel();

        // The switch has no default branch, so an unknown kind returns the untouched model here.
        // GetPropertyTypes, by contrast, throws NotImplementedException for a kind it does not
        // list.
        switch (type)
        {
            case ExcelUploadObjectType.ArchiveItem:
                // Archived items allow ten times the regular item limit: 200,000 rows against
                // 20,000.
                model.MaxCountRows = 200_000;
                break;

            // The item and customer master-data uploads share the 20,000-row cap, and ItemFromQb
            // gets the same cap as the plain Item upload.
            case ExcelUploadObjectType.Item:
            case ExcelUploadObjectType.ItemFromQb:
            case ExcelUploadObjectType.Customer:
            case ExcelUploadObjectType.CustomerWithOpenBalance:
            case ExcelUploadObjectType.CustomerItems:
            case ExcelUploadObjectType.CustomerContacts:
                model.MaxCountRows = 20_000;
                break;
            // Invoices, vendors, customer and vendor credits, bills, purchase order lists and
            // discount campaign customers are capped at 2,000 rows, a tenth of the item limit.
            case ExcelUploadObjectType.Invoice:
            case ExcelUploadObjectType.Vendor:
            case ExcelUploadObjectType.CustomerCredit:
            case ExcelUploadObjectType.Bill:
            case ExcelUploadObjectType.VendorCredit:
            case ExcelUploadObjectType.PurchaseOrderList:
            case ExcelUploadObjectType.DiscountCampaignCustomers:
                model.MaxCountRows = 2_000;
                break;
            // Customer payments get no row limit here, only a payment-specific message for when
            // the file is already open.
            case ExcelUploadObjectType.AmazonPayment:
                // Only the warning text is set here, so MaxCountRows keeps whatever value a new
                // ValidationExcelModel starts with.
                model.LockedFileWarningMessage = Dictionary.FileIsOpenedOnYourComputerPaymentError;
                break;
        }

        return model;
    }

    #region GetPropertyTypes

    /// <summary>
    /// Builds the sale-order line layout. The three identity columns are required and Qty and Rate
    /// are read as decimal. The dispatcher passes no error flag to this builder, so this layout
    /// never gets Error columns, and the custom columns from customOrderData are its only variable
    /// part.
    /// </summary>
    private static IList<ExcelPropertyType> GetSaleOrderItemPropertyTypes(ExcelCustomOrderDataModel customOrderData)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Channel SKU", "ChannelSku", isRequired: true),
            new("Barcode", "Barcode", isRequired: true),
            new("Item Name", "ItemName", isRequired: true),
            new("Description", "Description"),
            new("Qty", "Qty", typeof(decimal)),
            new("Rate", "Rate", typeof(decimal)),
            new("Tax", "TaxCode"),
            new("Tag", "Tags")
        };
        // Example: with StartColumnName "Rate" at index 5, two custom fields and one custom
        // dictionary, the order becomes Rate, field 1, field 2, dictionary 1, Tax, Tag. With no
        // matching header the three custom columns follow Tag instead.
        InsertCustomColumns(columns, customOrderData);

        return columns;
    }

    /// <summary>
    /// Puts the sale order header fields and its item and expense line columns in one flat row. The
    /// required flags for payment terms, sales rep and each ship-to field are read from settings at
    /// call time, so settings and its SaleOrderShipToSettings must both be non-null. The default of
    /// false does not apply through GetPropertyTypes, which always passes its own flag (default
    /// true).
    /// </summary>
    private static IList<ExcelPropertyType> GetSaleOrderPropertyTypes(CompanySettingsDto settings, bool getErrorColumn = false)
    {
        // The item and expense columns carry isInGroup: true and none of them is required, unlike
        // header columns such as Customer and SO #. SO Date uses the positional overload, whose
        // fourth argument is the required flag.
        var columns = new List<ExcelPropertyType>
        {
            new("Customer", "Customer", isRequired: true),
            new("SO #", "SONumber", isRequired: true),
            new("SO Date", "SODate", typeof(DateTime), true),
            new("Store", "Warehouse", isRequired: true),
            new("Payment Terms", "PaymentTerm", isRequired: settings.SaleOrderRequiredPaymentTerm),
            new("Sales Rep", "SalesRepresentative", isRequired: settings.SalesRepOnSalesOrderMandatory),

            new("Ship To Address Name", "ShipToAddressName", isRequired: settings.SaleOrderShipToSettings.RequiredShipToAddressName),
            new("Ship To Address Line 1", "ShipToAddressLine1", isRequired: settings.SaleOrderShipToSettings.RequiredShipToLine1),
            new("Ship To City", "ShipToCity", isRequired: settings.SaleOrderShipToSettings.RequiredShipToCity),
            new("Ship To State", "ShipToState", isRequired: settings.SaleOrderShipToSettings.RequiredShipToState),
            new("Ship To Zip", "ShipToZip", isRequired: settings.SaleOrderShipToSettings.RequiredShipToZip),
            new("Ship To Country", "ShipToCountry", isRequired: settings.SaleOrderShipToSettings.RequiredShipToCountry),
            new("Ship To Phone", "ShipToPhone", isRequired: settings.SaleOrderShipToSettings.RequiredShipToPhone),

            new("Item Name", "ItemName", isInGroup: true),
            new("Item Qty", "ItemQty", typeof(decimal), isInGroup: true),
            new("Item Price", "ItemPrice", typeof(decimal), isInGroup: true),
            new("Item Tax Code", "ItemTaxCodeName", isInGroup: true),

            new("Expense Item", "ExpanseItemName", isInGroup: true),
            new("Expense Qty", "ExpanseItemQty", typeof(decimal), isInGroup: true),
            new("Expense Price", "ExpanseItemPrice", typeof(decimal), isInGroup: true),
            new("Expense Tax Code", "ExpenseTaxCodeName", isInGroup: true),

            new("QB Id", "QBId"),
            new("QB Sync Token", "QBSyncToken")
        };
        // The Error and Error Reason columns come last so that an exported file with errors can be
        // uploaded again with the same layout.
        if (getErrorColumn)
        {
            // The pair is appended rather than inserted, so it always ends up as the last two
            // columns. Error is read as bool and Error Reason as text.
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Builds the purchase order line layout. Three headers are taken from the purchase order form
    /// settings, while Cost and Tag have fixed headers. No custom columns or error columns are ever
    /// added here.
    /// </summary>
    private static IList<ExcelPropertyType> GetPurchaseOrderPropertyTypes(IFormBuilderSettingsViewModel formBuilderSettingsViewModel = null)
    {
        // Header names come from the purchase order form settings, so the model must be present.
        // Each item setting is read with ?. and .DisplayName, which still throws when
        // PurchaseOrder is set but the item setting is null.
        if (formBuilderSettingsViewModel is null)
        {
            throw new ArgumentNullException(nameof(formBuilderSettingsViewModel));
        }
        // If PurchaseOrder itself is null, each ?. chain yields a null header for the first three
        // columns instead of throwing. The Cost column uses the header-and-type overload, so it
        // carries no separate property name.
        return
        [
            new(formBuilderSettingsViewModel.PurchaseOrder?.ItemName.DisplayName, "ItemName", isRequired: true),
            new(formBuilderSettingsViewModel.PurchaseOrder?.ItemDescription.DisplayName, "Description"),
            new(formBuilderSettingsViewModel.PurchaseOrder?.ItemOrderQty.DisplayName, "Qty", typeof(decimal)),
            new("Cost", typeof(decimal)),
            new("Tag", "Tags")
        ];
    }

    /// <summary>
    /// Builds the vendor item layout. Only Item Name is required, and Description is built with the
    /// header-and-type overload with false as its required flag. settings must be non-null because
    /// SupportTax is read from it.
    /// </summary>
    private static IList<ExcelPropertyType> GetVendorItemPropertyTypes(CompanySettingsDto settings)
    {
        var columnTypes = new List<ExcelPropertyType>
        {
            new("Item Name", "ItemName", isRequired: true),
            new("Description", typeof(string), false),
            new("Manufacturing SKU #", "SKU"),
            new("List Cost", "ListCost", typeof(decimal)),
            new("Discount %", "Discount", typeof(decimal)),
        };

        // The tax code column is shown only when the company supports tax.
        if (settings.SupportTax)
        {
            // Because it is added after Discount %, Tax Code is always the last column when it is
            // present.
            columnTypes.Add(new ExcelPropertyType("Tax Code", "TaxCode"));
        }

        return columnTypes;
    }

    /// <summary>
    /// Builds the simple item layout, where every column depends on a form-builder field. A field
    /// that is missing, or hidden on Excel with no selector type passed, is left out, so the
    /// template can range from no built-in columns at all up to every one of them, plus the custom
    /// and error columns.
    /// </summary>
    private static IList<ExcelPropertyType> GetItemPropertyTypes(
        CompanySettingsDto settings,
        ExcelCustomOrderDataModel customOrderData,
        bool getErrorColumn = false,
        IFormBuilderSettingsViewModel? formBuilderSettingsViewModel = null)
    {
        // Every column here comes from the form builder, so a null model gives no usable template
        // and is rejected at once.
        if (formBuilderSettingsViewModel is null)
        {
            throw new ArgumentNullException(nameof(formBuilderSettingsViewModel));
        }

        // Columns are appended in call order, so the sequence of calls below is the left-to-right
        // order of the template.
        var columns = new List<ExcelPropertyType>();
        // skipIfNull is set on the name columns, so a row with an empty value there is handled
        // differently from the optional columns.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ParentItem, typeof(string), "ParentItemName", skipIfNull: true);
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ItemName, typeof(string), "ItemName", skipIfNull: true);
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Description, typeof(string), "Description");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Keywords, typeof(string), "Keywords");
        // The manufacturer part number field binds to the SKU property here, whereas the
        // ItemFromQb layout binds the same field to ManufacturingSku.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ManufacturerPartNumber, typeof(string), "SKU");
        // ItemCost is read as decimal, and its header is whatever display name the form builder
        // gives the field.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ItemCost, typeof(decimal), "ItemCost");
        // SupportTax gates the tax code column even when the form builder marks the field as shown
        // on Excel.
        if (settings.SupportTax)
        {
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.TaxCode, typeof(string), "TaxCode");
        }

        // The serialized column is offered when serial numbers are enabled for all items or for
        // some of them.
        if (settings.EnableSerializedNumberForAllInventoryItems ||
            settings.EnableSerializedNumberForSomeInventoryItems)
        {
            // SerializedItem is read as bool, and the column still needs the form-builder field to
            // exist and be shown on Excel.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.SerializedItem, typeof(bool), "SerializedItem");
        }

        // Custom columns are inserted before the error columns are added, so the Error and Error
        // Reason columns always stay last.
        InsertCustomColumns(columns, customOrderData);

        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Builds the ItemFromQb item layout. Like GetItemPropertyTypes it rejects a null form-builder
    /// model, but it covers far more fields. It adds packaging and dimension columns only when
    /// settings.UsePackaging is on, and it can add one column each for the colour, size and dynamic
    /// item table dictionaries.
    /// </summary>
    private static IList<ExcelPropertyType> GetItemFromQbPropertyTypes(
        CompanySettingsDto settings,
        ExcelCustomOrderDataModel customOrderData,
        bool getErrorColumn = false,
        IFormBuilderSettingsViewModel formBuilderSettingsViewModel = null,
        IList<DynamicDictionaryInfoDto> dynamicDictionaries = null)
    {
        if (formBuilderSettingsViewModel is null)
        {
            throw new ArgumentNullException(nameof(formBuilderSettingsViewModel));
        }

        // With no dictionaries given, all three stay null and no dynamic value columns are added.
        var color = dynamicDictionaries?.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Color);
        // FirstOrDefault takes the first dictionary of each type, so any later dictionary of the
        // same type never gets a column.
        var size = dynamicDictionaries?.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Size);
        var dynamicItemTable = dynamicDictionaries?.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.DynamicItemTable);

        // The order of the appends below is the template order: identifiers and image link first,
        // then names, then descriptive, classification, vendor and flag fields, costs, price
        // levels, tax code, packaging, item type, accounts, dictionary columns, custom columns and
        // finally the error pair.
        var columns = new List<ExcelPropertyType>();
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Upc, typeof(string), "UPC");
        // The Sku field binds to SKU here, and the manufacturer part number field further down
        // binds to ManufacturingSku, so both can be present without sharing a property.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Sku, typeof(string), "SKU");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ImageLink, typeof(string), "ImageLink");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ParentItem, typeof(string), "ParentItemName", skipIfNull: true);
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ItemName, typeof(string), "ItemName", skipIfNull: true);
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Description, typeof(string), "Description");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Keywords, typeof(string), "Keywords");
        // ItemClass, Brand and Category bind to plural ...Names properties while Department binds
        // to DepartmentName; all four are read as plain text.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ItemClass, typeof(string), "ItemClassNames");
        // Orderable and MarkVendorAsPreferred default to "Yes" when the cell is empty.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Orderable, typeof(bool), "Orderable", defaultValue: "Yes");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Department, typeof(string), "DepartmentName");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Brand, typeof(string), "BrandNames");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Category, typeof(string), "CategoryNames");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.VendorName, typeof(string), "VendorName");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.MarkVendorAsPreferred, typeof(bool), "MarkVendorAsPreferred", defaultValue: "Yes");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ManufacturerPartNumber, typeof(string), "ManufacturingSku");
        // SafetyStock is read as decimal, while StockItem, CreatePoRequest and IsDropShip that
        // follow are read as bool.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.SafetyStock, typeof(decimal), "SafetyStock");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.StockItem, typeof(bool), "StockItem");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.CreatePoRequest, typeof(bool), "CreatePoRequest");
        // SyncItemAs is typed as the ItemSyncRuleType enum rather than text, and ReplaceOnSync
        // binds to ReplaceOnSyncItemName.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.SyncItemAs, typeof(ItemSyncRuleType), "SyncItemAs");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ReplaceOnSync, typeof(string), "ReplaceOnSyncItemName");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.IsDropShip, typeof(bool), "IsDropShip");
        // The serial rule is the same as in GetItemPropertyTypes: either serial setting is enough
        // to offer the column.
        if (settings.EnableSerializedNumberForAllInventoryItems ||
            settings.EnableSerializedNumberForSomeInventoryItems)
        {
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.SerializedItem, typeof(bool), "SerializedItem");
        }
        // The lot numbered column depends only on the "some items" lot setting.
        if (settings.EnableLotNumberForSomeInventoryItems)
        {
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.LotNumbered, typeof(bool), "LotNumbered");
        }

        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Package, typeof(bool), "Package");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.RawMaterial, typeof(bool), "RawMaterial");
        // The OrderCost field binds to ItemCost, the same property that the simple item layout
        // fills from its own ItemCost field.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.OrderCost, typeof(decimal), "ItemCost");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ListCost, typeof(decimal), "ListCost");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.MSRP, typeof(decimal), "MSRP");
        // Price level columns use the configured level names as headers but also accept the
        // form-builder name and the enum names, so older templates still match.
        TryAddPriceLevelPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.PriceLevelA, PriceLevelType.PriceLevelA, "PriceLevelA");
        TryAddPriceLevelPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.PriceLevelB, PriceLevelType.PriceLevelB, "PriceLevelB");
        TryAddPriceLevelPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.PriceLevelC, PriceLevelType.PriceLevelC, "PriceLevelC");
        // The tax code column comes after the price levels here, whereas in GetItemPropertyTypes
        // it directly follows the cost.
        if (settings.SupportTax)
        {
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.TaxCode, typeof(string), "TaxCode");
        }

        // The packaging and dimension columns exist only when packaging is in use.
        if (settings.UsePackaging)
        {
            // The lambda reads formBuilderSettingsViewModel.Item without ?., so it relies on the
            // field being found non-null before TryAddPropertyByFormBuilder calls it.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.UomSet, typeof(string), "UomSet",
                skipIfNull: true,
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.UomSet.RequiredForItemUpload);
            // LowestCaseUom follows the same pattern as UomSet above. It sets skipIfNull, passes
            // the Required selector, and takes its required flag from its own
            // RequiredForItemUpload value through the lambda.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.LowestCaseUom, typeof(string), "LowestCaseUom",
                skipIfNull: true,
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.LowestCaseUom.RequiredForItemUpload);
            // LowestQtyInCase is read as decimal and, like the two UOM columns, sets skipIfNull.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.LowestQtyInCaseUom, typeof(decimal), "LowestQtyInCase",
                skipIfNull: true,
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.LowestQtyInCaseUom.RequiredForItemUpload);
            // The per-unit weight and size fields are plain ItemUpload fields with no selector, so
            // they appear only when the form builder shows them on Excel.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.WeightPerUnit, typeof(decimal), "Weight");
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.LengthPerUnit, typeof(decimal), "Length");
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.WidthPerUnit, typeof(decimal), "Width");
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.HeightPerUnit, typeof(decimal), "Height");
            // PiecesPerUnit and UnitsPerCase come from the Item settings, pass the Required
            // selector and take their required flag from the lambda. Unlike the UOM columns, they
            // do not set skipIfNull.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.PiecesPerUnit, typeof(decimal), "PiecesPerUnit",
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.PiecesPerUnit.RequiredForItemUpload);
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.UnitsPerCase, typeof(decimal), "UnitsPerCase",
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.UnitsPerCase.RequiredForItemUpload);

            // The four case measurements are plain ItemUpload decimals and follow the same
            // show-on-Excel rule as the per-unit ones.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.CaseLength, typeof(decimal), "CaseLength");
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.CaseWidth, typeof(decimal), "CaseWidth");
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.CaseHeight, typeof(decimal), "CaseHeight");
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.CaseWeight, typeof(decimal), "CaseWeight");

            // CasePerPallet, SqFtPerCase, SqFtPerPallet and WeightPerPallet follow the
            // Item-settings pattern. They can be kept even when hidden on Excel if Required is
            // among the field's selected UI options.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.CasePerPallet, typeof(decimal), "CasePerPallet",
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.CasePerPallet.RequiredForItemUpload);

            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.SqFtPerCase, typeof(decimal), "SqFtPerCase",
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.SqFtPerCase.RequiredForItemUpload);
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.SqFtPerPallet, typeof(decimal), "SqFtPerPallet",
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.SqFtPerPallet.RequiredForItemUpload);

            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.Item?.WeightPerPallet, typeof(decimal), "WeightPerPallet",
                displaySelectorType: DisplaySelectorType.Required,
                getIsRequired: () => formBuilderSettingsViewModel.Item.WeightPerPallet.RequiredForItemUpload);
            // The two case rule flags are read as bool and close the packaging block.
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.IsDefaultCaseRule, typeof(bool), "IsDefaultCaseRule");
            TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.RoundupCaseRule, typeof(bool), "RoundupCaseRule");
        }

        // ItemType is typed as the ItemType enum. It and the three account name columns are added
        // whether or not packaging is in use.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ItemType, typeof(ItemType), "ItemType");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.IncomeAccount, typeof(string), "IncomeAccountName");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.CogsAccount, typeof(string), "COGSAccountName");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.AssetAccount, typeof(string), "AssetAccountName");

        // A dictionary column is added only when the dictionary has an Id; it is headed by the
        // dictionary's own name.
        if (color != null)
        {
            if (color.Id != null)
            {
                columns.Add(new ExcelPropertyType(color.Name, "ColorValues"));
            }
        }
        if (size != null)
        {
            if (size.Id != null)
            {
                columns.Add(new ExcelPropertyType(size.Name, "SizeValues"));
            }
        }

        // The order of these three checks fixes the column order: colour, then size, then the
        // dynamic item table.
        if (dynamicItemTable != null)
        {
            if (dynamicItemTable.Id != null)
            {
                columns.Add(new ExcelPropertyType(dynamicItemTable.Name, "DynamicItemValues"));
            }
        }

        // Custom columns go in before the error columns so the error columns stay at the end.
        InsertCustomColumns(columns, customOrderData);

        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Builds the requirement item layout with no custom or error columns, where only Type is
    /// required. The other columns use the header-and-type overload, so they carry a header but no
    /// separate property name, and each measurement has a matching unit-of-measure text column.
    /// </summary>
    private static IList<ExcelPropertyType> GetSaleOrderRequirementItem()
    {
        return new List<ExcelPropertyType>
        {
            new("Type", "Type", isRequired: true),
            new("Tag", typeof(string), false),
            new("Notes", typeof(string), false),
            new("Height", typeof(decimal), false),
            new("HeightUnitOfMeasure", typeof(string), false),
            new("Width", typeof(decimal), false),
            new("WidthUnitOfMeasure", typeof(string), false),
            new("Jam", typeof(decimal), false),
            new("JamUnitOfMeasure", typeof(string), false),
            new("Swing", typeof(string), false),
        };
    }

    /// <summary>
    /// Builds the transfer layout. Store To is required and Store From is not, and Qty is built
    /// with the header-and-type overload. No error columns are added, even when GetPropertyTypes is
    /// asked for them.
    /// </summary>
    private static IList<ExcelPropertyType> GetTransactionOrderPropertyTypes()
    {
        return new List<ExcelPropertyType>
        {
            new("Item Name", "ItemName", isRequired: true),
            new("Qty", typeof(decimal), false),
            new("UOM", "UnitOfMeasure"),
            new("Store From", "WarehouseFrom"),
            new("Store To", "WarehouseTo", isRequired: true)
        };
    }

    /// <summary>
    /// Builds the customer credit layout. Item Name and Item Location are required here and are not
    /// grouped, unlike the bill and vendor credit layouts, where the item columns are grouped and
    /// optional. Whether Sales Rep is required comes from the settings flag passed by the
    /// dispatcher.
    /// </summary>
    private static IList<ExcelPropertyType> GetCustomerCreditPropertyTypes(bool customerCreditSalesRepIsMandatory, bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Customer", "Customer", isRequired: true),
            new("Credit #", "CreditNumber", isRequired: true),
            new("Return Date", "ReturnDate", typeof(DateTime), true),
            new("Store", "Warehouse", isRequired: true),
            new("Sales Rep", "SalesRepresentative", isRequired: customerCreditSalesRepIsMandatory),

            new("Item Name", "ItemName", isRequired: true),
            new("Return Qty", "ReturnQty", typeof(decimal)),
            new("Item Location", "ItemLocation", isRequired: true),
            new("Item Price", "ItemPrice", typeof(decimal)),

            new("QB Id", "QBId"),
            new("QB Sync Token", "QBSyncToken")
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Builds the vendor layout with fixed headers. Only the legal company name is required, and
    /// the three "(Yes/No)" columns are read as bool.
    /// </summary>
    private static IList<ExcelPropertyType> GetVendorPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Legal Company Name", "CompanyName", isRequired: true),
            new("Last Name", "LastName"),
            new("First Name", "FirstName"),
            new("Vendor Type", "VendorType"),
            new("Address Line 1", "BillingAddressLine1"),
            new("Address Line 2", "BillingAddressLine2"),
            new("City", "BillingCity"),
            new("State", "BillingState"),
            new("Zip", "BillingZip"),
            new("Ship Address Line 1", "ShippingAddressLine1"),
            new("Ship Address Line 2", "ShippingAddressLine2"),
            new("Ship city", "ShippingCity"),
            new("Ship State", "ShippingState"),
            new("Ship Zip", "ShippingZip"),
            new("Work Phone", "WorkPhone"),
            new("Mobile Phone", "MobilePhone"),
            new("Email", "Email"),
            new("CC Emails", "CCEmails"),
            new("Email Notification(Yes/No)", "EmailNotification", typeof(bool)),
            new("Payment Term", "PaymentTerm"),
            new("Consignment(Yes/No)", "Consignment", typeof(bool)),
            new("Cash Payout(Yes/No)", "CashPayout", typeof(bool)),
            new("Notes", "Notes"),

            new("QB Id", "QbId"),
            new("QB Sync Token", "QbSyncToken")
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// One builder serves both customer uploads. withBalance decides whether Open Balance is
    /// included, and including it shifts every later column one place to the right.
    /// </summary>
    private static IList<ExcelPropertyType> GetCustomerPropertyTypes(bool withBalance, bool getErrorColumn = false)
    {
        // Company and Phone are the only required columns in this first block, and the block ends
        // with the default shipping address flag at index 25.
        var columns = new List<ExcelPropertyType>
        {
            new("Company", "Company", isRequired: true),
            new("Display Name", "DisplayName"),
            new("Last Name", "LastName"),
            new("First Name", "FirstName"),
            new("Job Title", "JobTitle"),
            new("Phone", "MainPhone", isRequired: true),
            new("Mobile", "Mobile"),
            new("Email", "Email"),
            new("Website", "Website"),
            new("Notes", "Notes"),
            new("Customer Type", "CustomerType"),

            new("Billing Address 1", "BillingAddress1"),
            new("Billing Address 2", "BillingAddress2"),
            new("Billing City", "BillingCity"),
            new("Billing State", "BillingState"),
            new("Billing Zip", "BillingZip"),

            new("Ship Display Name", "ShipDisplayName"),
            new("Ship Name", "ShipCustomerName"),
            new("Ship Address 1", "ShipAddress1"),
            new("Ship Address 2", "ShipAddress2"),
            new("Ship City", "ShipCity"),
            new("Ship State", "ShipState"),
            new("Ship Zip", "ShipZip"),
            new("Ship Phone", "ShipPhone"),
            new("Ship Notes", "ShipNotes"),

            new("Default shipping address (Yes / No)", "ShipIsDefault", typeof(bool))
        };

        if (withBalance)
        {
            // The open balance column exists only for the CustomerOpenBalance upload and sits just
            // before the sync and terms columns.
            columns.Add(new ExcelPropertyType("Open Balance", "OpeningBalance", typeof(decimal)));
        }

        // Sync to QB and Variable Tax are required. Sync to QB sits at index 27 when Open Balance
        // is present (at 26) and at index 26 when it is not.
        columns.AddRange(new List<ExcelPropertyType>
        {
            new("Sync to QB (Yes / No)", "SyncToQb", typeof(bool), true),
            new("Credit Limit", "CreditLimit", typeof(decimal)),
            new("Discount %", "DiscountRate", typeof(decimal)),
            new("Terms", "PaymentTerm"),
            new("Sales Rep", "SalesRep"),
            new("Parent Customer", "ParentCustomer"),
            new("Price Level", "PriceLevel"),
            new("Tax (Yes / No)", "Taxable", typeof(bool)),
            new("Tax Code", "TaxCode"),
            new("Tax Item", "TaxItem"),
            new("Tax Exempt ID", "TaxId"),

            new("QB Id", "QbId"),
            new("QB Sync Token", "QbSyncToken"),

            new("Variable Tax", "VariableTax", typeof(bool), true)
        });

        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }

        return columns;
    }

    /// <summary>
    /// Custom Price is required but is given no type argument, unlike Discount %, which is typed as
    /// decimal.
    /// </summary>
    private static IList<ExcelPropertyType> GetCustomerItemsPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Customer Name", "CustomerName", isRequired: true),
            new("Item", "Item", isRequired: true),
            new("Custom Description", "CustomDescription"),
            new("Custom Price", "CustomPrice", isRequired: true),
            new("Discount %", "Discount", typeof(decimal)),
        };

        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }

        return columns;
    }

    /// <summary>
    /// Customer name and contact name are required, and the five "Copy of" columns are read as
    /// bool.
    /// </summary>
    private static IList<ExcelPropertyType> GetCustomerContactsPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Customer Name", "CustomerName", isRequired: true),
            new("Contact Name", "ContactName", isRequired: true),
            new("Title", "Title"),
            new("Contact group name", "ContactGroupName"),
            new("Phone", "Phone"),
            new("Mobile", "Mobile"),
            new("Fax", "Fax"),
            new("Email", "Email"),
            new("Copy of Sale Order", "CopySaleOrder", typeof(bool)),
            new("Copy of Ship Order", "CopyShipOrder", typeof(bool)),
            new("Copy of Invoice", "CopyInvoice", typeof(bool)),
            new("Copy of Statements", "CopyStatements", typeof(bool)),
            new("Copy of Payment Links", "CopyPaymentLinks", typeof(bool)),
            new("QB ID", "QBId"),
            new("QB Sync Token", "QBSyncToken")
        };

        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }

        return columns;
    }

    /// <summary>
    /// Item name and serial number are both required, and this layout never gets error columns.
    /// </summary>
    private static IList<ExcelPropertyType> GetLotSerialNumberCatalogPropertyTypes()
    {
        return new List<ExcelPropertyType>
        {
            new("Item Name", "ItemName", isRequired: true),
            new("Description", "ItemDescription"),
            new("Serial #", "SerialNumber", isRequired: true)
        };
    }

    /// <summary>
    /// Two headers come from the inventory adjustment form settings. Because every step uses ?., a
    /// null format or a missing field gives a null header instead of an exception, unlike the
    /// purchase order builder.
    /// </summary>
    private static IList<ExcelPropertyType> GetInventoryAdjustmentPropertyTypes(IFormBuilderSettingsViewModel format = null)
    {
        return new List<ExcelPropertyType>
        {
            new("Item Name", "Name", isRequired: true),
            new("Location Name", "LocationName"),
            new("Available Qty", "AvaliableQty", typeof(decimal)),
            new(format?.InventoryAdjustment?.QtyDifference?.DisplayName, "QtyDifference", typeof(decimal)),
            new("UOM", "UnitOfMeasure"),
            new("Item Cost", "ItemCost", typeof(decimal)),
            new(format?.InventoryAdjustment?.LotNumber?.DisplayName, "FreightPacking"),
        };
    }

    /// <summary>
    /// Each invoice row carries the header fields, one item and an Open Balance amount. Item Name
    /// is required here and not grouped.
    /// </summary>
    private static IList<ExcelPropertyType> GetInvoicePropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Customer", "Customer", isRequired: true),
            new("Invoice #", "InvoiceNumber", isRequired: true),
            new("Invoice Date", "InvoiceDate", typeof(DateTime), true),
            new("Store", "Warehouse", isRequired: true),

            new("Item Name", "ItemName", isRequired: true),
            new("Item Qty", "ItemQty", typeof(decimal)),
            new("Item Price", "ItemPrice", typeof(decimal)),

            new("Open Balance", "OpenBalance", typeof(decimal)),

            new("QB Id", "QBId"),
            new("QB Sync Token", "QBSyncToken")
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }
    /// <summary>
    /// Has the same first six columns as the sale-order line layout, but with a "Tags" header, no
    /// Tax column and no custom columns.
    /// </summary>
    private static IList<ExcelPropertyType> GetInvoiceItemPropertyTypes()
    {
        return new List<ExcelPropertyType>
        {
            new("Channel SKU", "ChannelSku", isRequired: true),
            new("Barcode", "Barcode", isRequired: true),
            new("Item Name", "ItemName", isRequired: true),
            new("Description", "Description"),
            new("Qty", "Qty", typeof(decimal)),
            new("Rate", "Rate", typeof(decimal)),
            new("Tags", "Tags")
        };
    }

    /// <summary>
    /// Invoice # and Customer PO # are grouped and optional, while Payment Amount is required and
    /// read as decimal.
    /// </summary>
    private static IList<ExcelPropertyType> GetAmazonPaymentPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Invoice #", "InvoiceNumber", isRequired: false, isInGroup: true),
            new("Customer PO #", "CustomerPO", isRequired: false, isInGroup: true),
            new("Payment Amount", "Payment", typeof(decimal), isRequired: true),
            new("Write Off", "WriteOff", typeof(decimal)),
            new("Chart of Account", "ChartOfAccount"),
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Builds the item receipt lines. Location passes typeof(string) explicitly, and no error
    /// columns are ever added.
    /// </summary>
    private static IList<ExcelPropertyType> GetItemReceiptItemPropertyTypes()
    {
        return new List<ExcelPropertyType>
        {
            new("Item Name", "ItemName", isRequired: true),
            new("Description", "Description"),
            new("Total Units", "TotalUnits", typeof(decimal)),
            new("Item Cost", "ItemCost", typeof(decimal)),
            new("Location", "Location", typeof(string)),
            new("Tags", "Tags")
        };
    }

    /// <summary>
    /// Price level headers come from DependencyLocator.PriceLevels. Each column also accepts "Level
    /// X" and the enum name and description.
    /// </summary>
    private static IList<ExcelPropertyType> GetBulkUpdateItemPricePropertyTypes()
    {
        // all displayNames for price levels declared via DependencyLocator
        var columns = new List<ExcelPropertyType>();
        // Item Name and Description have fixed headers, while the price level headers below are
        // looked up each time the method runs, so renaming a level changes the template header.
        columns.Add(new ExcelPropertyType("Item Name", "ItemName", isRequired: true));
        columns.Add(new ExcelPropertyType("Description", "Description"));
        // "Level A" is accepted alongside the renamed header so that a sheet with the default
        // header still maps.
        columns.Add(new ExcelPropertyType(DependencyLocator.PriceLevels.GetName(PriceLevelType.PriceLevelA), "PriceLevelA", typeof(decimal), defaultValue: null, isWarning: false, isInGroup: false,
            acceptableHeaderNames: new[] { "Level A", PriceLevelType.PriceLevelA.GetEnumName(), PriceLevelType.PriceLevelA.GetEnumDescription() }));
        columns.Add(new ExcelPropertyType(DependencyLocator.PriceLevels.GetName(PriceLevelType.PriceLevelB), "PriceLevelB", typeof(decimal), defaultValue: null, isWarning: false, isInGroup: false,
            acceptableHeaderNames: new[] { "Level B", PriceLevelType.PriceLevelB.GetEnumName(), PriceLevelType.PriceLevelB.GetEnumDescription() }));
        columns.Add(new ExcelPropertyType(DependencyLocator.PriceLevels.GetName(PriceLevelType.PriceLevelC), "PriceLevelC", typeof(decimal), defaultValue: null, isWarning: false, isInGroup: false,
            acceptableHeaderNames: new[] { "Level C", PriceLevelType.PriceLevelC.GetEnumName(), PriceLevelType.PriceLevelC.GetEnumDescription() }));
        // Store binds to Warehouse and comes last; this layout never includes error columns.
        columns.Add(new ExcelPropertyType("Store", "Warehouse"));

        return columns;
    }

    /// <summary>
    /// Customer, payment date and payment amount are required, and the date is read as DateTime.
    /// </summary>
    private static IList<ExcelPropertyType> GetPaymentPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Customer", "Customer", isRequired: true),
            new("Payment Date", "PaymentDate", typeof(DateTime), true),
            new("Payment", "Payment", typeof(decimal), isRequired: true),
            new("Memo", "Memo"),

            new("QB Id", "QBId"),
            new("QB Sync Token", "QBSyncToken")
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Both dates are required. The item and expense columns are grouped, and none of them is
    /// required.
    /// </summary>
    private static IList<ExcelPropertyType> GetBillPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Vendor", "Vendor", isRequired: true),
            new("Bill #", "BillNumber", isRequired: true),
            new("Payment Term", "PaymentTerm"),
            new("Bill Date", "BillDate", typeof(DateTime), true),
            new("Due Date", "DueDate", typeof(DateTime), true),
            new("Store", "Warehouse", isRequired: true),

            new("Item Name", "ItemName", isInGroup: true),
            new("Item Qty", "ItemQty", typeof(decimal), isInGroup: true),
            new("Item Location", "ItemLocation", isInGroup: true),
            new("Item Cost", "ItemCost", typeof(decimal), isInGroup: true),

            new("Expense Account", "Account", isInGroup: true),
            new("Expense Amount", "ExpenseAmount", typeof(decimal), isInGroup: true),

            new("QB Id", "QbId"),
            new("QB Sync Token", "QbSyncToken")
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Has the same shape as the bill layout, but adds Reference #, requires Credit # in place of
    /// Bill #, and has no Payment Term or Due Date.
    /// </summary>
    private static IList<ExcelPropertyType> GetVendorCreditPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Vendor", "Vendor", isRequired: true),
            new("Reference #", "ReferenceNumber"),
            new("Credit #", "CreditNumber", isRequired: true),
            new("Return Date", "ReturnDate", typeof(DateTime), true),
            new("Store", "Warehouse", isRequired: true),
            new("Item Name", "ItemName", isInGroup: true),
            new("Item Qty", "ItemQty", typeof(decimal), isInGroup: true),
            new("Item Location", "ItemLocation", isInGroup: true),
            new("Item Cost", "ItemCost", typeof(decimal), isInGroup: true),

            new("Expense Account", "Account", isInGroup: true),
            new("Expense Amount", "ExpenseAmount", typeof(decimal), isInGroup: true),

            new("QB Id", "QbId"),
            new("QB Sync Token", "QbSyncToken")
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// The required flags for payment term and reference number come from settings, so settings
    /// must be non-null. Expected Date is read as a date but is not required.
    /// </summary>
    private static IList<ExcelPropertyType> GetPurchaseOrderListPropertyTypes(CompanySettingsDto settings, bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Vendor", "Vendor", isRequired: true),
            new("PO #", "PurchaseOrderNumber", isRequired: true),
            new("PO Date", "PurchaseOrderDate", typeof(DateTime), true),
            new("Expected Date", "ExpectedDate", typeof(DateTime)),
            new("Store", "Warehouse", isRequired: true),
            new("Payment Term", "PaymentTerm", isRequired: settings.PurchaseOrderPaymentTermsRequired),
            new("Reference #", "ReferenceNumber", isRequired: settings.PurchaseOrderReferenceNumberRequired),

            new("Item Name", "ItemName", isInGroup: true),
            new("Item Qty", "ItemQty", typeof(decimal), isInGroup: true),
            new("Item Cost", "ItemCost", typeof(decimal), isInGroup: true),

            new("Expense Account", "ExpenseAccount", isInGroup: true),
            new("Expense Amount", "ExpenseAmount", typeof(decimal), isInGroup: true),

            new("QB Id", "QbId"),
            new("QB Sync Token", "QbSyncToken"),
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Only Item Name is required. The three price level columns have fixed "Price Level A/B/C"
    /// headers, unlike the configurable headers of the bulk price layout.
    /// </summary>
    private static IList<ExcelPropertyType> GetArchiveItemPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Image Link", "ImageLink"),
            new("Item Name", "Name", isRequired: true),
            new("Description", "Description"),
            new("MP #", "ManufacturerPartNumber"),
            new("Barcode", "Barcode"),
            new("Price Level A", "PriceLevelA", typeof(decimal)),
            new("Price Level B", "PriceLevelB", typeof(decimal)),
            new("Price Level C", "PriceLevelC", typeof(decimal)),
            new("Item Cost", "Cost", typeof(decimal)),
            new("List Cost", "ListCost", typeof(decimal)),
            new("Item Type", "ItemType", typeof(ItemType)),
            new("Income Account", "IncomeAccountName"),
            new("Expense Account", "ExpenseAccountName"),
            new("Asset Account", "AssetAccountName"),
            new("Department", "DepartmentName"),
            new("Brand", "BrandNames"),
            new("Category", "CategoryNames"),
            new("Item Class", "ItemClassNames"),
            new("Create PO Request", "CreatePoRequest", typeof(bool)),
            new("Sync to QB", "SyncToQb", typeof(bool)),
            new("Replace On Sync", "ReplaceOnSyncItemName"),
            new("Sync Item As", "SyncItemAs", typeof(ItemSyncRuleType)),
            new("Preferred Vendor", "VendorPreferred", typeof(bool)),
            new("Assign Vendor", "VendorName")
        };
        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }
        return columns;
    }

    /// <summary>
    /// Name and Type are required, and Values is the only grouped column.
    /// </summary>
    private static IList<ExcelPropertyType> GetDimensionsPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Name", "Name", isRequired: true),
            new("Type", "Type", isRequired: true),
            new("Values", "Values", isInGroup: true),
        };

        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }

        return columns;
    }

    /// <summary>
    /// Discount is typed as the DiscountType enum, the other columns are optional, and no error
    /// columns are added.
    /// </summary>
    private static IList<ExcelPropertyType> GetDiscountCampaignCustomersPropertyTypes()
    {
        return new List<ExcelPropertyType>
        {
            new("Customer", "Customer", isRequired: true),
            new("Discount", "Discount", typeof(DiscountType)),
            new("Discount Amount", "DiscountAmount", typeof(decimal)),
            new("Min Qty", "MinQty", typeof(decimal)),
            new("Max Qty", "MaxQty", typeof(decimal)),
            new("Coupon #", "CouponNumber")
        };
    }

    /// <summary>
    /// Builds the transfer order lines: two fixed required identity columns, two form-builder
    /// columns, fixed Qty and Rate, then the cost field.
    /// </summary>
    private static IList<ExcelPropertyType> GetTransferOrderItemPropertyTypes(IFormBuilderSettingsViewModel? formBuilderSettingsViewModel = null)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("Channel SKU", "ChannelSku", isRequired: true),
            new("Barcode", "Barcode", isRequired: true)
        };
        // No null check is made here: a null formBuilderSettingsViewModel throws
        // NullReferenceException at the first form-builder column.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ItemName, typeof(string), "ItemName");
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.Description, typeof(string), "Description");
        // Qty and Rate always sit between the form-builder description column and the cost column,
        // whichever fields are hidden.
        columns.AddRange(new List<ExcelPropertyType>
        {
            new("Qty", "Qty", typeof(decimal)),
            new("Rate", "Rate", typeof(decimal))
        });
        // The ItemCost field binds to a property named Cost here, not ItemCost.
        TryAddPropertyByFormBuilder(columns, formBuilderSettingsViewModel.ItemUpload?.ItemCost, typeof(decimal), "Cost");
        return columns;
    }

    /// <summary>
    /// SO #, Item Name and Qty to Ship are required. The row number is read as int, and Date
    /// Shipped is given no type argument.
    /// </summary>
    private static IList<ExcelPropertyType> GetShipSaleOrderByExcelPropertyTypes(bool getErrorColumn = false)
    {
        var columns = new List<ExcelPropertyType>
        {
            new("SO #", "SaleOrderNumber", isRequired: true),
            new("Invoice #", "InvoiceNumber"),
            new("Item Name", "ItemName", isRequired: true),
            new("Sale Order Qty", "SaleOrderItemQty", typeof(decimal)),
            new("Sale Order Row Number", "SaleOrderItemRowNumber", typeof(int)),
            new("Qty to Ship", "ShippedQty", typeof(decimal), isRequired: true),
            new("Date Shipped", "ShippedDate"),
        };

        if (getErrorColumn)
        {
            columns.AddRange(new List<ExcelPropertyType>
            {
                new("Error", "Error", typeof(bool)),
                new("Error Reason", "ErrorReason")
            });
        }

        return columns;
    }

    /// <summary>
    /// Name, level and type are required, with level and type typed as the TaxLevel and TaxType
    /// enums.
    /// </summary>
    private static IList<ExcelPropertyType> GetTaxItemExcelPropertyTypes()
    {
        return new List<ExcelPropertyType>
        {
            new("Name", "Name", isRequired: true),
            new("Tax Percentage", "TaxRate", typeof(decimal)),
            new("Vendor Name", "VendorName"),
            new("Tax Level", "TaxLevel", typeof(TaxLevel), isRequired: true),
            new("Tax Type", "TaxType", typeof(TaxType), isRequired: true),
        };
    }

    /// <summary>
    /// Only Tax Item is required, and the zip range columns are given no type argument.
    /// </summary>
    private static IList<ExcelPropertyType> GetTaxSettingOrderLevelExcelPropertyTypes()
    {
        return new List<ExcelPropertyType>
        {
            new("Store", "Warehouse"),
            new("Zip Code From", "ZipCodeFrom"),
            new("Zip Code To", "ZipCodeTo"),
            new("Tax Item", "TaxItem", isRequired: true),
        };
    }

    /// <summary>
    /// Only Tax Code is required here, and Store binds to the plural Warehouses property.
    /// </summary>
    private static IList<ExcelPropertyType> GetTaxSettingItemLevelExcelPropertyTypes()
    {
        return new List<ExcelPropertyType>
        {
            new("Store", "Warehouses"),
            new("Min Price", "MinPrice", typeof(decimal)),
            new("Max Price", "MaxPrice", typeof(decimal)),
            new("Zip Code From", "ZipCodeFrom"),
            new("Zip Code To", "ZipCodeTo"),
            new("Tax Item", "TaxItem"),
            new("Tax Code", "TaxCode", isRequired: true),
        };
    }

    #endregion GetPropertyTypes

    /// <summary>
    /// Puts custom field and custom dictionary columns right after the column whose header equals
    /// StartColumnName, or at the end when that header is blank or absent. Custom fields always
    /// come before custom dictionaries.
    /// </summary>
    private static void InsertCustomColumns(
        List<ExcelPropertyType> columns,
        ExcelCustomOrderDataModel customOrderData)
    {
        // Returns with no change when there is no model, or when both lists are null or empty.
        if (customOrderData == null ||
            ((customOrderData.ItemsCustomFields == null || customOrderData.ItemsCustomFields.Count == 0) &&
             (customOrderData.ItemsCustomDictionaries == null || customOrderData.ItemsCustomDictionaries.Count == 0)))
        {
            return;
        }

        // Left null to mean that the custom columns are appended at the end.
        int? startPosition = null;
        // Both a non-blank name and an exact match are needed; == on strings is ordinal and
        // case-sensitive, so "rate" does not match "Rate".
        if (!string.IsNullOrWhiteSpace(customOrderData.StartColumnName) &&
            columns.Any(x => x.HeaderName == customOrderData.StartColumnName))
        {
            // The index is shifted by one so the custom columns land after the matched column.
            // Example: if the match is at index 3, insertion starts at 4. With duplicate headers
            // the first match is used.
            startPosition = columns.FindIndex(x => x.HeaderName == customOrderData.StartColumnName) + 1;
        }

        // Collected into a separate list first so that fields and dictionaries go in as one block
        // at a single position.
        var customColumns = new List<ExcelPropertyType>();
        // ?.Count > 0 is false for a null list, so one list can be null while the other still adds
        // columns.
        if (customOrderData.ItemsCustomFields?.Count > 0)
        {
            // Each custom field becomes a column headed by its Name with its Required flag. No
            // type or property name is given.
            customColumns.AddRange(customOrderData.ItemsCustomFields
                .Select(customField => new ExcelPropertyType(customField.Name, isRequired: customField.Required)));
        }

        if (customOrderData.ItemsCustomDictionaries?.Count > 0)
        {
            // Dictionary columns are added after all of the field columns and take their required
            // flag from IsRequired.
            customColumns.AddRange(customOrderData.ItemsCustomDictionaries.Select(customDictionary =>
                new ExcelPropertyType(customDictionary.Name, isRequired: customDictionary.IsRequired)));
        }
        // Custom columns carry only a header name and a required flag, with no property name, so
        // their values are matched by header alone.
        if (customColumns.Count > 0)
        {
            if (startPosition != null)
            {
                // startPosition is at most columns.Count because it is one past an existing index.
                // Example: matching the last of 8 columns gives 8, and InsertRange at 8 simply
                // appends.
                columns.InsertRange(startPosition.Value, customColumns);
            }
            else
            {
                // Used when StartColumnName is blank or matches no header. In the item layouts
                // this still happens before the error columns are added.
                columns.AddRange(customColumns);
            }
        }
    }

    /// <summary>
    /// Adds a column only when the form-builder field exists and is shown on Excel, or is hidden on
    /// Excel but has the given display selector option chosen; a null field always adds nothing, so
    /// the header silently drops out of the template.
    /// </summary>
    private static void TryAddPropertyByFormBuilder(
        IList<ExcelPropertyType> columnList,
        IFormBuilderSettingsItemViewModel? formBuilderProperty,
        Type type,
        string? propertyName = null,
        bool skipIfNull = false,
        object defaultValue = null,
        bool isWarning = false,
        bool isInGroup = false,
        DisplaySelectorType? displaySelectorType = null,
        Func<bool> getIsRequired = null,
        string headerNameOverride = null,
        IReadOnlyList<string> acceptableHeaderNames = null)
    {
        // A null field, whether from a null ItemUpload or Item section upstream or a missing
        // setting, adds no column and raises no error.
        if (formBuilderProperty == null)
        {
            return;
        }

        // Example: with DisplayOnExcel false and displaySelectorType Required, the field is kept
        // only if its selected options contain a Required entry. A null options list, or a null
        // selector type, leads to the return below.
        if (!formBuilderProperty.DisplayOnExcel)
        {
            // A field hidden on Excel still gets a column when the caller passes a selector type
            // and that type is among the selected UI options; the UOM and packaging fields pass
            // Required, so a field marked required in the UI is kept in the sheet.
            if (displaySelectorType != null &&
                formBuilderProperty.DisplayOnUiSelectorSelectedOptions?.FirstOrDefault(x => x.Type == displaySelectorType) != null)
            {
                // no-return
            }
            else
            {
                return;
            }
        }

        // A supplied getIsRequired wins over the field's own IsRequired, letting the packaging
        // columns use their upload-specific RequiredForItemUpload flag instead.
        var isRequired = getIsRequired?.Invoke() ?? formBuilderProperty.IsRequired;
        // headerNameOverride replaces the form-builder display name; price levels use it so the
        // header follows the configured price level name.
        var name = headerNameOverride ?? formBuilderProperty.DisplayName;

        // With no property name the column is built with the shorter constructor, which takes no
        // isWarning, isInGroup or acceptable header names, so those arguments are dropped in that
        // case.
        if (!string.IsNullOrEmpty(propertyName))
        {
            // The arguments are passed in the order header, property name, type, required,
            // skipIfNull, default value, warning, group and accepted headers.
            var propertyType = new ExcelPropertyType(name, propertyName, type, isRequired, skipIfNull, defaultValue, isWarning, isInGroup, acceptableHeaderNames);
            columnList.Add(propertyType);
        }
        else
        {
            // The shorter overload receives only header, type, required flag, skipIfNull and
            // default value.
            var propertyType = new ExcelPropertyType(name, type, isRequired, skipIfNull, defaultValue);
            columnList.Add(propertyType);
        }
    }

    /// <summary>
    /// Builds the list of headers a price level column accepts: the form-builder display name when
    /// it is not blank, then the enum name and the enum description. The shown header itself comes
    /// from the price level name lookup.
    /// </summary>
    private static void TryAddPriceLevelPropertyByFormBuilder(
        IList<ExcelPropertyType> columnList,
        IFormBuilderSettingsItemViewModel? formBuilderProperty,
        PriceLevelType priceLevelType,
        string propertyName)
    {
        // A new list is built for each price level, so the accepted headers of one level never
        // leak into another.
        var priceLevelAcceptableHeaders = new List<string>();
        // A blank or missing display name is left out of the accepted list, so only the two
        // enum-based names remain.
        if (!string.IsNullOrWhiteSpace(formBuilderProperty?.DisplayName))
        {
            // Example: a PriceLevelA field with display name "Dealer" gives the accepted headers
            // "Dealer", the enum name and the enum description, while the shown header comes from
            // PriceLevels.GetName.
            priceLevelAcceptableHeaders.Add(formBuilderProperty.DisplayName);
        }
        // The enum name and description are always added, even when the display name equals one of
        // them, so the list can contain the same text twice.
        priceLevelAcceptableHeaders.Add(priceLevelType.GetEnumName());
        priceLevelAcceptableHeaders.Add(priceLevelType.GetEnumDescription());
        // Passes a null form-builder field straight through, so a missing price level field adds
        // no column even though its accepted header list was built.
        TryAddPropertyByFormBuilder(columnList, formBuilderProperty, typeof(decimal),
            propertyName: propertyName,
            skipIfNull: false,
            defaultValue: null,
            isWarning: false,
            isInGroup: false,
            displaySelectorType: null,
            getIsRequired: null,
            headerNameOverride: DependencyLocator.PriceLevels.GetName(priceLevelType),
            acceptableHeaderNames: priceLevelAcceptableHeaders);
    }
}
