/*
 * Backs a dialog for uploading Excel data for one business object type. InitViewParamsInternal
 * copies optional inputs from the view parameters: object type, item ids, item count, filter, a
 * custom stream builder, a warning text and a custom order model. InitializeInternal then builds
 * the column list (PropertyTypes) from company general settings and form builder settings, adding
 * extra tables or a dictionary for some types. Both download commands turn those columns into
 * header models, get a workbook stream from the report service or the supplied function, save it
 * to a file the user picks and open its folder. Browse and Cancel end the dialog by setting its
 * result to the chosen path or to null.
 */
#nullable enable
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.Filters;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels;
using GeneralSettingsCompanyModel = OMS.Models.Shared.Settings.CompanySettingsDto;

public class UploadFileDialogViewModel : EditViewModel
{
    /// <summary>
    /// Column definitions for the upload. This is null until InitializeInternal finishes, and both
    /// download methods dereference it.
    /// </summary>
    private IList<ExcelPropertyType>? _propertyTypes;
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly DialogHelper _dialogHelper;
    private readonly MessageDialog _messageDialog;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    /// <summary>
    /// Selects the column set and the suggested file name. It keeps the enum default when no input
    /// parameter is supplied.
    /// </summary>
    private ExcelUploadObjectType _businessObjectType;
    private IList<long>? _itemIds;
    /// <summary>
    /// Used only by DownloadTemplateWithItems to decide whether to ask for confirmation before a
    /// large export.
    /// </summary>
    private long _itemsCount;
    private string? _warningMassage;
    private ItemFilter? _itemFilter;
    /// <summary>
    /// Optional function supplied by the caller. When set, it builds the with-items workbook in
    /// place of the report service.
    /// </summary>
    private Func<List<BuildExcelPropertyModel>, Task<Stream>> _templateWithItemsAction;
    private ExcelCustomOrderDataModel? _customOrderDataModel;

    public UploadFileDialogViewModel(IValidationManager validationManager, 
        ViewParams viewParams, 
        NavigationManager navigationManager, 
        Messenger messenger,
        ReportDataSourceService reportDataSourceService,
        CompanySettingsProvider companySettingsProvider,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        DialogHelper dialogHelper,
        MessageDialog messageDialog,
        DynamicDictionaryService dynamicDictionaryService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _reportDataSourceService = reportDataSourceService;
        _companySettingsProvider = companySettingsProvider;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _dialogHelper = dialogHelper;
        _messageDialog = messageDialog;
        _dynamicDictionaryService = dynamicDictionaryService;
    }

    /// <summary>
    /// The command parameter is the dialog content. Cancelling completes the dialog with a null
    /// result.
    /// </summary>
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    /// <summary>
    /// Both download commands run asynchronously through GetAsyncCommand and take no parameter.
    /// </summary>
    public SimpleAsyncDelegateCommand DownloadTemplateCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => DownloadTemplateCommand, DownloadTemplate);

    public SimpleAsyncDelegateCommand DownloadTemplateWithItemsCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => DownloadTemplateWithItemsCommand, DownloadTemplateWithItems);

    public DelegateCommand BrowseCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => BrowseCommand, Browse);

    public string? WarningMassage => _warningMassage;

    public IList<ExcelPropertyType>? PropertyTypes => _propertyTypes;

    public ExcelUploadObjectType BusinessObjectType => _businessObjectType;

    protected override void InitViewParamsInternal()
    {
        // Every parameter is optional. A missing one leaves its field at the default (zero, null
        // or the first enum value).
        if (ViewParams.HasValue<ExcelUploadObjectType>(CommonViewParamConst.InputParameter))
        {
            _businessObjectType = ViewParams.Get<ExcelUploadObjectType>(CommonViewParamConst.InputParameter);
        }

        if (ViewParams.HasValue<List<long>>(CommonViewParamConst.Ids))
        {
            _itemIds = ViewParams.Get<List<long>>(CommonViewParamConst.Ids);
        }

        if (ViewParams.HasValue<long>(CommonViewParamConst.ItemsCount))
        {
            _itemsCount = ViewParams.Get<long>(CommonViewParamConst.ItemsCount);
        }
        
        if (ViewParams.HasValue<ItemFilter>(CommonViewParamConst.InputFilterParams))
        {
            _itemFilter = ViewParams.Get<ItemFilter>(CommonViewParamConst.InputFilterParams);
        }

        if (ViewParams.HasValue<Func<List<BuildExcelPropertyModel>, Task<Stream>>>(CommonViewParamConst.Action))
        {
            _templateWithItemsAction = ViewParams.Get<Func<List<BuildExcelPropertyModel>, Task<Stream>>>(CommonViewParamConst.Action);
        }
        
        if (ViewParams.HasValue<string?>(CommonViewParamConst.WarningMassage))
        {
            _warningMassage = ViewParams.Get<string>(CommonViewParamConst.WarningMassage);
        }

        if (ViewParams.HasValue<ExcelCustomOrderDataModel?>(CommonViewParamConst.CustomOrderDataModel))
        {
            _customOrderDataModel = ViewParams.Get<ExcelCustomOrderDataModel>(CommonViewParamConst.CustomOrderDataModel);
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Base initialization runs first, and its result is returned unchanged after the columns
        // are built.
        var result = await base.InitializeInternal();

        var companySetting = await _companySettingsProvider.CompanySettings;
        var formBuilderSetting = await _formBuilderSettingsManager.GetFormBuildersAsync();
        
        List<string>? additionalTables = null;
        // Packing and logistics tables are added only for sales orders, and only when the settings
        // contain the key and its value is true. A missing key or a false value leaves
        // additionalTables null. The stored value is unboxed directly as bool.
        if (_businessObjectType == ExcelUploadObjectType.SaleOrder && companySetting.GeneralSettings.ContainsKey(nameof(GeneralSettingsCompanyModel.EnablePickingPackingLogistics)))
        {
            var pickingPackingLogistics = (bool) companySetting.GeneralSettings[nameof(GeneralSettingsCompanyModel.EnablePickingPackingLogistics)]!;
            if (pickingPackingLogistics)
            {
                additionalTables = [nameof(ExcelUploadSalesOrderModel.PackingsData), nameof(ExcelUploadSalesOrderModel.LogisticsData) ];
            }
        }

        // Only customer items load the dynamic dictionary with its fields. Every other type passes
        // null to the builder.
        var data = _businessObjectType == ExcelUploadObjectType.CustomerItems ? await _dynamicDictionaryService.GetWithFieldsDictionary() : null;

        _propertyTypes = ExcelProperyBuilder.GetExcelUpload(_businessObjectType,
            companySetting.GeneralSettings, formBuilderSetting, additionalTables, data);

        return result;
    }

    private void CancelDialog(BaseDialogContent? dialog)
    {
        // With no dialog parameter, nothing happens and the dialog stays open.
        dialog?.DialogContainer.SetResult(null);
    }
    
    private async Task DownloadTemplate()
    {
        // The save dialog is prefilled with the type-specific name from CreateFileName, and its
        // filter allows only .xlsx.
        SaveFileDialog sfd = new();
        sfd.FileName = CreateFileName();
        sfd.Filter = "XLSX|*.xlsx";

        // ShowDialog returns bool?, so only an explicit true continues. Cancelling returns without
        // building or writing anything.
        if (sfd.ShowDialog() == true)
        {
            // This plain template copies five fields per column, including IsWarning and
            // IsInGroup. The with-items template below copies only three.
            var templateUploadDataModel = PropertyTypes!.Select(x => new BuildExcelPropertyModel
            {
                HeaderName = x.HeaderName,
                IsRequired = x.IsRequired,
                DefaultValue = x.DefaultValue,
                IsWarning = x.IsWarning,
                IsInGroup = x.IsInGroup
            }).ToList();
            
            // The workbook stream is disposed when the method ends, after the file has been
            // written.
            await using var templateWithItemsStream = await _reportDataSourceService.BuildUploadFileTemplateReport(templateUploadDataModel);

            using (FileStream fileStream = File.Create(sfd.FileName))
            {
                // Rewinds to the start before copying, because CopyToAsync copies only from the
                // current position onward.
                templateWithItemsStream.Seek(0, SeekOrigin.Begin);
                await templateWithItemsStream.CopyToAsync(fileStream);
            }

            // Runs after the FileStream block has closed, so the file is complete on disk when its
            // folder is opened.
            _dialogHelper.OpenFolder(sfd.FileName, true);
        }
    }
    
    private async Task DownloadTemplateWithItems()
    {
        // Example: a count of 1500 shows a yes/no prompt with 1500 formatted into the message, and
        // No returns before any file dialog. A count of 999, or an unset count of 0, skips the
        // prompt.
        if (_itemsCount >= 1000)
        {
            var message = _messageDialog.Show(
                string.Format(Resources.Dictionary.m_AreYouShureYouWantToDownloadItems, _itemsCount),
                MessageType.Question,
                MessageBoxButton.YesNo);

            if (message == MessageBoxResult.No)
            {
                return;
            }
        }
        
        SaveFileDialog sfd = new();
        sfd.FileName = CreateFileName();
        sfd.Filter = "XLSX|*.xlsx";

        if (sfd.ShowDialog() == true)
        {
            // Only HeaderName, IsRequired and DefaultValue are carried into the headers for this
            // template.
            var templateUploadDataModel = PropertyTypes!.Select(x => new BuildExcelPropertyModel
            {
                HeaderName = x.HeaderName,
                IsRequired = x.IsRequired,
                DefaultValue = x.DefaultValue
            })!.ToList();

            Stream templateWithItemsStream;
            // A function supplied by the caller takes precedence. Otherwise the report service
            // builds the workbook from the ids, filter and object type taken from the view
            // parameters.
            if (_templateWithItemsAction != null)
            {
                templateWithItemsStream = await _templateWithItemsAction(templateUploadDataModel);
            }
            else
            {
                var buildExcelModel = new BuildExcelTemplateWithItemsModel
                {
                    Headers = templateUploadDataModel!,
                    ItemIds = _itemIds!,
                    Filter = _itemFilter!,
                    ExcelType = _businessObjectType
                };
                
                templateWithItemsStream = await _reportDataSourceService.BuildUploadFileTemplateWithItemsReport(buildExcelModel);
            }
            
            // The nested await using blocks dispose the file first and then the workbook stream.
            // This flushes and closes the saved file before its folder is opened.
            await using (templateWithItemsStream)
            await using (FileStream fileStream = File.Create(sfd.FileName))
            {
                templateWithItemsStream.Seek(0, SeekOrigin.Begin);

                await templateWithItemsStream.CopyToAsync(fileStream);
            }

            _dialogHelper.OpenFolder(sfd.FileName, true);
        }
    }

    private void Browse(BaseDialogContent? dialog)
    {
        // The file picker accepts xls, xlsx and csv. A null or empty path means nothing was
        // chosen, and the dialog then stays open.
        string filePath = FileHelperEx.SelectFile($"Table files (*.xls, *.xlsx, *.csv)|*.xls; *.xlsx; *.csv");

        if (!string.IsNullOrEmpty(filePath))
        {
            // The selected path becomes the dialog result for the caller to process.
            dialog?.DialogContainer.SetResult(filePath);
        }
    }

    private string CreateFileName()
    {
        // Maps the object type to the suggested save name. For example, SaleOrder gives
        // Import_Sale_Orders_Template.xlsx, and any type not listed falls back to
        // Upload_File_Template.xlsx.
        var fileName = _businessObjectType switch
        {
            ExcelUploadObjectType.CreditInvoice => "Invoice_Upload_File_Template.xlsx",
            ExcelUploadObjectType.Invoice => "Import_Invoice_Template.xlsx",
            ExcelUploadObjectType.ItemReceipt => "Item_Receipt_Upload_File_Template.xlsx",
            ExcelUploadObjectType.Payment => "Upload_Payments_Template.xlsx",
            ExcelUploadObjectType.CurrencyRate => "Import_Customers_Template.xlsx",
            ExcelUploadObjectType.CustomerCredit => "Import_Customer_Credit_Template.xlsx",
            ExcelUploadObjectType.Customer => "Import_Customers_Template.xlsx",
            ExcelUploadObjectType.CustomerItems => "Import_Customer_Items_Template.xlsx",
            ExcelUploadObjectType.Vendor => "Import_Vendors_Template.xlsx",
            ExcelUploadObjectType.VendorCredit => "Import_Vendor_Credit_Template.xlsx",
            ExcelUploadObjectType.Bill => "Import_Bills_Template.xlsx",
            ExcelUploadObjectType.PurchaseOrder => "Import_Purchase_Orders_Template.xlsx",
            ExcelUploadObjectType.SaleOrder => "Import_Sale_Orders_Template.xlsx",
            ExcelUploadObjectType.ArchiveItem => "Import_Archive_Items_Template.xlsx",
            ExcelUploadObjectType.Item => "Upload_Items_Template.xlsx",
            ExcelUploadObjectType.ItemShort => "Upload_Items_Short_Template.xlsx",
            ExcelUploadObjectType.AmazonPayment => "Import_Payments_Template.xlsx",
            ExcelUploadObjectType.Dimensions => "Import_Dimensions_Template.xlsx",
            ExcelUploadObjectType.DiscountCampaignCustomers => "Import_Discount_Campaign_Customers_Template.xlsx",
            ExcelUploadObjectType.TransferOrderItem => "Import_Transfer_Order_Template.xlsx",
            ExcelUploadObjectType.InventoryAdjustment => "Import_Inventory_Adjustment_Template.xlsx",
            ExcelUploadObjectType.LotSerialNumberCatalog => "Upload_Serial_number_template.xlsx",
            ExcelUploadObjectType.ShipSaleOrderByExcel => "Import_Sale_Orders_Ship_QTY_Template.xlsx",
            
            _ => "Upload_File_Template.xlsx"
        };
        
        return fileName;
    }
}
