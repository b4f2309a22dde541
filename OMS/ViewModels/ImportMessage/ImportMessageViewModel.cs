/*
 * Shows the outcome of an Excel import and lets the user save an error report as an .xlsx file.
 * View parameters supply the import result, messages and upload type, plus optional custom order
 * data. Initialization copies the messages and type into bound properties, then loads company
 * settings and the Item and order dynamic dictionaries to build the column descriptions in
 * PropertyTypes. The download command asks for a path and builds the report stream from those
 * columns and the import result, or through the serial catalog service for lot and serial number
 * catalogs. It then writes the file and opens its folder, while Save just closes the window as not
 * cancelled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models;
using OMS.Helpers.Excel;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.ImportMessage;
using OMS.Models.Shared.ExcelModels;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;


namespace OMS.ViewModels.ImportMessage
{
    public class ImportMessageViewModel : EditViewModel<IList<BillItemExcelInfo>>
    {
        /// <summary>
        /// Column descriptions for the current upload type; GetStream turns each one into a report
        /// header.
        /// </summary>
        private IList<ExcelPropertyType> _propertyTypes;
        private readonly ReportDataSourceService _reportDataSourceService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly DialogHelper _dialogHelper;
        private readonly MessageDialog _messageDialog;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly SerialCatalogService _serialCatalogService;

        /// <summary>
        /// The upload type selects the column set, the report builder and the suggested file name.
        /// It stays at the enum default when no input model is passed.
        /// </summary>
        private ExcelUploadObjectType _businessObjectType;

        private string _errorMessage;
        private string _baseErrorMessage;

        /// <summary>
        /// Carries the messages, the type and ImportResult, and is set only when the view
        /// parameters contain InputModel.
        /// </summary>
        private ImportMessageModel _importMessageModel;
        /// <summary>
        /// Optional extra order data for ExcelTypeHelper; it stays null when the view parameters
        /// lack CustomOrderDataModel.
        /// </summary>
        private ExcelCustomOrderDataModel _customOrderDataModel;

        public ImportMessageViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            DialogHelper dialogHelper,
            ReportDataSourceService reportDataSourceService,
            CompanySettingsProvider companySettingsProvider,
            MessageDialog messageDialog,
            DynamicDictionaryService dynamicDictionaryService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
             SerialCatalogService serialCatalogService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _reportDataSourceService = reportDataSourceService;
            _companySettingsProvider = companySettingsProvider;
            _dialogHelper = dialogHelper;
            _messageDialog = messageDialog;
            _dynamicDictionaryService = dynamicDictionaryService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _serialCatalogService = serialCatalogService;
        }

        public SimpleAsyncDelegateCommand DownloadErrorReportCommand
        {
            get { return GetAsyncCommand(() => this.DownloadErrorReportCommand, DownloadErrorReport); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; RaisePropertyChanged(nameof(ErrorMessage)); }
        }

        public string BaseErrorMessage
        {
            get { return _baseErrorMessage; }
            set { _baseErrorMessage = value; RaisePropertyChanged(nameof(BaseErrorMessage)); }
        }

        public IList<ExcelPropertyType> PropertyTypes
        {
            get { return _propertyTypes; }
            set { _propertyTypes = value; RaisePropertyChanged(nameof(PropertyTypes)); }
        }

        public ExcelUploadObjectType BusinessObjectType
        {
            get { return _businessObjectType; }
            set { _businessObjectType = value; RaisePropertyChanged(nameof(BusinessObjectType)); }
        }

        protected override void InitViewParamsInternal()
        {
            // Each value is read only when its key is present, so a missing key leaves the
            // matching field null.
            if (ViewParams.HasValue<ImportMessageModel>("InputModel"))
            {
                _importMessageModel = ViewParams.Get<ImportMessageModel>("InputModel");
            }

            if (ViewParams.HasValue<ExcelCustomOrderDataModel>("CustomOrderDataModel"))
            {
                _customOrderDataModel = ViewParams.Get<ExcelCustomOrderDataModel>("CustomOrderDataModel");
            }
        }

        protected async override Task<bool> InitializeInternal()
        {
            // Without an input model the messages stay null and BusinessObjectType keeps its
            // default before the columns are built.
            if (_importMessageModel != null)
            {
                ErrorMessage = _importMessageModel.ErrorMessage;
                BaseErrorMessage = _importMessageModel.BaseErrorMessage;
                BusinessObjectType = _importMessageModel.Type;
            }

            var settings = await _companySettingsProvider.Get();

            // Only Item and order dynamic dictionaries are requested, and they are handed to
            // ExcelTypeHelper together with the company settings.
            var dynamicDictionaryTypes = new[]
                                             {
                                                 DynamicDictionaryType.Item,
                                                 DynamicDictionaryType.OrderDynamicDictionary
                                             };
            var dynamicDictionaries = await _dynamicDictionaryService.GetByTypes(dynamicDictionaryTypes);

            // Reads the _businessObjectType field, so the type copied from the input model above
            // selects the columns. The null-conditional passes null when no form builder settings
            // manager was injected.
            PropertyTypes = ExcelTypeHelper.GetPropertyTypes(_businessObjectType, settings, true, _customOrderDataModel,
                                                             _formBuilderSettingsManager?.FormBuilderSettingsViewModel, dynamicDictionaries);

            // Base initialization runs after PropertyTypes is filled, and its result is discarded,
            // so the method returns true whenever it completes.
            await base.InitializeInternal();
            return true;
        }

        protected override Task<bool> Save(BaseChildControl window)
        {
            // Closes with IsCancel false and does no other work, so Save here only confirms the
            // dialog.
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false });
            return Task.FromResult(true);
        }

        private async Task DownloadErrorReport()
        {
            // The suggested name depends on the upload type, and the filter limits the dialog to
            // .xlsx files.
            var sfd = new Microsoft.Win32.SaveFileDialog { FileName = CreateFileName(), Filter = "XLSX|*.xlsx" };
            var dialogResult = sfd.ShowDialog();
            // ShowDialog returns a nullable bool, and null or false both mean cancel, so nothing
            // is built or written.
            if (dialogResult.GetValueOrDefault())
            {
                // The report is built only after a path is chosen, and the stream is disposed when
                // this block ends.
                await using var memoryStream = await this.GetStream();
                // The inner block closes the file before OpenFolder runs, so the report on disk is
                // complete by then.
                await using (var fileStream = File.Create(sfd.FileName))
                {
                    // Rewinds first, because a stream that was just written may sit at its end and
                    // would then copy nothing.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    await memoryStream.CopyToAsync(fileStream);
                }

                _dialogHelper.OpenFolder(sfd.FileName, true);
            }
        }

        private async Task<Stream> GetStream()
        {
            // Every type except LotSerialNumberCatalog goes through the report service, with
            // headers built from PropertyTypes.
            if (BusinessObjectType != ExcelUploadObjectType.LotSerialNumberCatalog)
            {
                // Each header keeps its column's name, required and warning flags and default
                // value, in PropertyTypes order.
                var headers = PropertyTypes.Select(x => new BuildExcelPropertyModel
                {
                    HeaderName = x.HeaderName,
                    IsRequired = x.IsRequired,
                    IsWarning = x.IsWarning,
                    DefaultValue = x.DefaultValue
                }).ToList();

                var excelBuildModel = new BuildExcelResultAfterImportModel
                {
                    Headers = headers,
                    ImportResult = _importMessageModel.ImportResult,
                    ExcelType = _businessObjectType
                };

                return await _reportDataSourceService.BuildExcelResultAfterImportReport(excelBuildModel);

            }
            // Serial catalogs use their own builder. The as cast yields null when ImportResult is
            // not an IList of SerialNumberCatalogExcelInfo.
            return await _serialCatalogService.BuildErrorReport(_importMessageModel.ImportResult as IList<SerialNumberCatalogExcelInfo>);
        }


        private string CreateFileName()
        {
            // Maps the upload type to a suggested file name, which the user may still change in
            // the dialog. Some types share a name: Payment and AmazonPayment, PurchaseOrderList
            // and PurchaseOrder, Customer and Progressing. Any unlisted type falls back to
            // Upload_File_Template.xlsx.
            return _businessObjectType switch
            {
                ExcelUploadObjectType.InvoiceItem => "Import_Invoice_Item_File_Error_Report_Template.xlsx",
                ExcelUploadObjectType.Invoice => "Import_Invoice_Error_Report_Template.xlsx",
                ExcelUploadObjectType.ItemReceipt => "Import_Item_Receipt_File_Error_Report_Template.xlsx",
                ExcelUploadObjectType.Payment => "Import_Payments_Error_Report_Template.xlsx",
                ExcelUploadObjectType.Customer => "Import_Customers_Error_Report_Template.xlsx",
                ExcelUploadObjectType.CustomerCredit => "Import_Customer_Credit_Error_Report_Template.xlsx",
                ExcelUploadObjectType.Progressing => "Import_Customers_Error_Report_Template.xlsx",
                ExcelUploadObjectType.CustomerItems => "Import_Customer_Items_Error_Report_Template.xlsx",
                ExcelUploadObjectType.Vendor => "Import_Vendors_Error_Report_Template.xlsx",
                ExcelUploadObjectType.VendorCredit => "Import_Vendor_Credit_Error_Report_Template.xlsx",
                ExcelUploadObjectType.Bill => "Import_Bills_Error_Report_Template.xlsx",
                ExcelUploadObjectType.PurchaseOrderList => "Import_Purchase_Orders_Error_Report_Template.xlsx",
                ExcelUploadObjectType.SaleOrderItem => "Import_Sale_Orders_Error_Report_Template.xlsx",
                ExcelUploadObjectType.AmazonPayment => "Import_Payments_Error_Report_Template.xlsx",
                ExcelUploadObjectType.Item => "Import_Items_Error_Report_Template.xlsx",
                ExcelUploadObjectType.ItemShort => "Import_Items_Short_Error_Report_Template.xlsx",
                ExcelUploadObjectType.PurchaseOrder => "Import_Purchase_Orders_Error_Report_Template.xlsx",
                ExcelUploadObjectType.ArchiveItem => "Import_Archive_Items_Error_Report_Template.xlsx",
                ExcelUploadObjectType.Dimensions => "Import_Dimensions_Error_Report_Template.xlsx",
                ExcelUploadObjectType.LotSerialNumberCatalog => "Upload_Serial_number_template.xlsx",
                ExcelUploadObjectType.ShipSaleOrderByExcel => "Import_Sale_Orders_Ship_QTY_Error_Template.xlsx",
                _ => "Upload_File_Template.xlsx"
            };
        }
    }
}
