/*
 * Builds the single data row behind an offline transfer order receipt from the order, its item
 * list and the company settings. The settings are loaded when none are passed, then header fields
 * come from the source and destination warehouses, the logo is pulled through the file cache, and
 * the bill-from and bill-to blocks are assembled line by line from the settings flags. The current
 * user, the logged-in cash register and the mapped item rows are added. The company data provider
 * then fills the row, and the optional uppercasing runs last, over the fields as they stand after
 * every earlier step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Managers;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.TransferOrderReport;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Core.Base.Security;
using OMS.Utils;

namespace OMS.Reports.Client.Offline.TransferOrder;

/// <summary>
/// Stateless apart from its injected collaborators, so one instance can build any number of
/// receipts.
/// </summary>
public class OfflineTransferOrderReportService
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ICashRegisterService _cashRegisterService;
    private readonly SecurityManager _securityManager;
    private readonly IAppConfig _appConfig;
    private readonly OfflineCompanyDataSettingProvider _offlineCompanyDataSettingProvider;
    private readonly FormBuilderSettingsProvider _formBuilderSettingsProvider;

    public OfflineTransferOrderReportService(
        CompanySettingsProvider companySettingsProvider,
        ICashRegisterService cashRegisterService,
        SecurityManager securityManager,
        IAppConfig appConfig,
        OfflineCompanyDataSettingProvider offlineCompanyDataSettingProvider,
        FormBuilderSettingsProvider formBuilderSettingsProvider)
    {
        _companySettingsProvider = companySettingsProvider;
        _cashRegisterService = cashRegisterService;
        _securityManager = securityManager;
        _appConfig = appConfig;
        _offlineCompanyDataSettingProvider = offlineCompanyDataSettingProvider;
        _formBuilderSettingsProvider = formBuilderSettingsProvider;
    }

    /// <summary>
    /// The model, its Number and its Items must not be null, and neither may items, or the calls on
    /// them throw; the header total comes from model.Items while the printed rows come from items.
    /// </summary>
    public async Task<TransferOrderReceiptDataSourceRow> CreateOrderReceiptDataSource(
        TransferOrderModel model,
        IList<TransferOrderItemModel> items,
        CompanySettingsDto settings)
    {
        // A null settings argument is replaced by the stored company settings, and every later
        // flag reads from that object.
        settings ??= await _companySettingsProvider.Get();

        // Only a trailing "-D" is removed, e.g. "TO-D7-D" becomes "TO-D7". It changes the receipt
        // number only, not the caller's model.
        var toNumber = model.Number;
        if (toNumber.EndsWith("-D"))
        {
            toNumber = toNumber.Substring(0, toNumber.Length - 2);
        }

        var sourceRow = new TransferOrderReceiptDataSourceRow
                        {
                            Id = model.Id,
                            Barcode = model.Barcode,
                            ToDate = DateTime.Now,
                            CompanyName = model.WarehouseFrom?.Name,
                            CompanyPhone = model.WarehouseFrom?.Phone,
                            CompanyAddress = model.WarehouseFrom?.Address,
                            CompanyWebsite = model.WarehouseFrom?.Website,
                            ToNumber = toNumber,
                            TotalQty = model.Items.Select(x => x.Qty).Sum(),
                            OrderNote = model.Notes?.Where(x => x.ToCustomer).FirstOrDefault()?.Text,
                            WarehouseFromAddress = model.WarehouseFrom?.Address,
                            WarehouseFromName = model.WarehouseFrom?.Name,
                            WarehouseToAddress = model.WarehouseTo?.Address,
                            WarehouseToName = model.WarehouseTo?.Name,
                        };


        // Without a logo id nothing is fetched and ImageStream keeps its default.
        if (settings.CompanyLogoId.HasValue)
        {
            var logoUrl = _appConfig.GetFileUrl(settings.CompanyLogoId);
            sourceRow.ImageStream = await FileCache.HitAsync(logoUrl);
        }

        // Lines are gathered in the order name, phone, address and joined later, so a flag that is
        // off simply drops its line.
        var billFormRow = new List<string>();

        if (settings.ShowCustomerNameOnSalesReceipt)
        {
            sourceRow.CustomerName = model.WarehouseFrom?.Name;
            billFormRow.Add(sourceRow.CustomerName);
        }

        if (settings.ShowCustomerPhoneOnSalesReceipt)
        {
            sourceRow.CustomerPhone = model.WarehouseFrom?.Phone;
            billFormRow.Add(sourceRow.CustomerPhone);
        }

        if (settings.ShowCustomerFullAddressOnSalesReceipt)
        {
            sourceRow.CustomerFullAddress = model.WarehouseFrom?.Address;
        }

        if (settings.ShowCustomerFullAddressOnSalesReceipt)
        {
            billFormRow.Add(sourceRow.CustomerFullAddress);
        }
        else if (settings.ShowCustomerFullAddressOnSalesReceipt)
        {
            var customerFullAddress = model.WarehouseFrom?.Address;
            billFormRow.Add(customerFullAddress);
        }

        // string.Join writes a null entry as an empty string, e.g. name "Main" with a null phone
        // gives "Main", a line break, and nothing after it.
        sourceRow.BillFrom = string.Join(Environment.NewLine, billFormRow);

        // The destination block follows the same three flags but reads from WarehouseTo and stores
        // nothing in separate fields.
        var billToRow = new List<string>();
        if (settings.ShowCustomerNameOnSalesReceipt)
        {
            billToRow.Add(model.WarehouseTo?.Name);
        }

        if (settings.ShowCustomerPhoneOnSalesReceipt)
        {
            billToRow.Add(model.WarehouseTo?.Phone);
        }

        if (settings.ShowCustomerFullAddressOnSalesReceipt)
        {
            billToRow.Add(model.WarehouseTo?.Address);
        }
        else if (settings.ShowCustomerFullAddressOnSalesReceipt)
        {
            var customerFullAddress = model.WarehouseTo?.Address;
            billToRow.Add(customerFullAddress);
        }

        

        sourceRow.BillTo = string.Join(Environment.NewLine, billToRow);

        if (settings.ShowUserOnSalesReceipt)
        {
            sourceRow.UserName = _securityManager.CurrentUser.FullName;
        }

        if (settings.ShowRegisterOnSalesReceipt)
        {
            // Register stays null when the service returns no register.
            var allCashRegisters = await _cashRegisterService.LoadLoggedUserCashRegister();
            sourceRow.Register = allCashRegisters?.Name;
        }

        // ToArray maps every item now, each with the same settings object.
        sourceRow.Items = items.Select(item => MapReceiptItemModel(item, settings)).ToArray();
        // Called after the items are assigned, with empty customer and sales representative
        // objects and the source warehouse, so whatever it writes onto the row is in place before
        // the uppercase pass.
        _offlineCompanyDataSettingProvider.FillCustomerCompanyData(
            sourceRow,
            new CustomerShortDto(),
            new SalesRepresentativeDto(),
            true,
            model.WarehouseFrom,
            false,
            default(BusinessObjectType?),
            settings);

        // Only these six fields are uppercased; names, phones and item rows keep their case.
        if (settings.ShowAddressCapsOnPDF)
        {
            sourceRow.CompanyAddress = sourceRow.CompanyAddress?.ToUpper();
            sourceRow.CustomerFullAddress = sourceRow.CustomerFullAddress?.ToUpper();
            sourceRow.WarehouseFromAddress = sourceRow.WarehouseFromAddress?.ToUpper();
            sourceRow.WarehouseToAddress = sourceRow.WarehouseToAddress?.ToUpper();
            sourceRow.BillFrom = sourceRow.BillFrom?.ToUpper();
            sourceRow.BillTo = sourceRow.BillTo?.ToUpper();
        }

        // The quantity column label is fixed text, not taken from the settings.
        sourceRow.QtyName = "Qty";
        return sourceRow;
    }

    

    /// <summary>
    /// Produces one flat row per item, with GroupId null and an empty child list, so no grouping is
    /// built here; a null Qty becomes 0.
    /// </summary>
    private TransferOrderReceiptDataSourceItemRow MapReceiptItemModel(
        TransferOrderItemModel item,
        CompanySettingsDto settings)
    {
        var transferOrderItem = new TransferOrderReceiptDataSourceItemRow()
                        {
                            TransferOrderItemId = item.Id,
                            Qty = item.Qty.GetValueOrDefault(),
                            Description = item.Item?.Description,
                            UnitOfMeasureName = item.UnitOfMeasure?.Abbreviation,
                            ShowGroupsItemSettings = item.Item?.AdditionalInfo?.ShowGroupsItemMode,
                            GroupId = null,
                            Status = item.Status,
                            ChildItems = new List<TransferOrderReceiptDataSourceItemRow>()
                        };

        // Any display mode other than the three checked leaves Name null.
        if (settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.ShowItemName)
        {
            transferOrderItem.Name = item.Item?.Name;
        }
        else if (settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.ShowSkuAndItemName)
        {
            // Name, a space, a line break, then the SKU, e.g. "Bolt" and "SK1" give "Bolt \nSK1";
            // a null part concatenates as empty text.
            transferOrderItem.Name = item.Item?.Name + " " + Environment.NewLine + item.Item?.AdditionalInfo?.SKUNumber;
        }
        else if (settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.NameAndDescription)
        {
            // This puts the name and description on two lines, e.g. "Bolt" and "Steel bolt" give
            // "Bolt \nSteel bolt", with a space left before the break.
            transferOrderItem.Name = item.Item?.Name + " " + Environment.NewLine + item.Item?.Description;
        }

        return transferOrderItem;
    }
}
