/*
 * Builds customer credit reports from credit models, stored credit ids or sale order returns, then
 * prints them or saves them as PDF files and maps them to e-mail models. Each print path asks
 * CustomerCreditReportService for data source rows and fills their logo and, when the form shows
 * an image column, item image streams through ReportStreamManager. It then picks a layout, either
 * the first custom layout for the credit report type or the built-in CustomerCreditReport, and
 * renders it. The save path is run by the base class, with SaveReportInternal setting the company
 * name on the model first.
 */
using System.Threading.Tasks;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Email;
using OMS.Managers.Reports;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Reports;
using OMS.Reports.Core;
using OMS.Reports.Core.Helpers;
using OMS.Reports.CustomerCredit;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CustomerCreditReport;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Reports;
using OMS.Models.Shared.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace OMS.Helpers.Report
{
    public class CustomerCreditPrintService : BaseOrderReportService<CustomerCreditModel,
        CustomerCreditItemModel, BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel>>
    {
        private readonly UniqueFileNameChecker _uniqueFileNameChecker;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CustomerCreditReportService _customerCreditReportService;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly SecurityManager _securityManager;
        private readonly CustomReportService _customReportService;
        /// <summary>
        /// Looked up by custom layout id; each result is cloned before use, so its settings are
        /// never bound to a data source directly.
        /// </summary>
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;

        public CustomerCreditPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory,
            ViewParams viewParams, ISendEmailManager sendManager,
            UniqueFileNameChecker uniqueFileNameChecker,
            CompanySettingsProvider companySettingsProvider,
            CustomerCreditReportService customerCreditReportService,
            ReportStreamManager reportStreamManager,
            PrinterSettingManager printerSettingManager,
            SecurityManager securityManager,
            CustomReportService customReportService,
            IReportSettingsCacheManager reportSettingsCacheManager)
            : base(dialogHelper, loggerFactory, viewParams, sendManager)
        {
            _uniqueFileNameChecker = uniqueFileNameChecker;
            _companySettingsProvider = companySettingsProvider;
            _customerCreditReportService = customerCreditReportService;
            _reportStreamManager = reportStreamManager;
            _printerSettingManager = printerSettingManager;
            _securityManager = securityManager;
            _customReportService = customReportService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
        }

        /// <summary>
        /// Prints one credit held in memory, with copiesCount copies merged into a single document;
        /// quickPrint is passed on to QuickPrintReport together with the credit PDF printer.
        /// Returns true whenever no exception is thrown.
        /// </summary>
        public async Task<bool> PrintReport(BaseChildControl window, CustomerCreditModel model,
            IList<CustomerCreditItemModel> items,
            bool printCurrency, bool quickPrint = false, int copiesCount = 1)
        {
            //Get printer settings
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.CustomerCreditPdfPrinter;
            //Fill stream
            var dataSource = await _customerCreditReportService.CreateDataSource(model, items, printCurrency);
            // The row carries the company logo; FillStream loads it before rendering so the report
            // can show it.
            await _reportStreamManager.FillStream((ICompanyLogo)dataSource);
            
            // Item images are loaded only when the form layout shows the image column, which
            // avoids fetching them otherwise.
            if (dataSource.FormBuilderFields != null && dataSource.FormBuilderFields.ShowImageColumn)
            {
                await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
            }
            var dataSources = new List<CustomerCreditDataSourceRow> { dataSource };
            // Copies are made by repeating the same row. For example, copiesCount 3 gives three
            // references to one row, and the loop below renders one report per reference. A value
            // of 1 or less leaves a single copy.
            if (copiesCount > 1)
            {
                dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
            }

            var reportMerge = new XtraReport();
            // With continuous numbering off, each rendered copy keeps its own page numbers rather
            // than being renumbered across the merged document.
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            // An empty document is created first so that ModifyDocument below has a document to
            // add the pages of every rendered report to.
            await reportMerge.CreateDocumentAsync();
            var reports = new List<XtraReport>();

            var customReports = await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.CustomerCreditReport });
            // Only the first custom layout of the credit report type is used. When there is none,
            // the id is null.
            long? customRepId = customReports.FirstOrDefault()?.Id;

            foreach (var ds in dataSources)
            {
                var cachedReport = await _reportSettingsCacheManager.GetById(customRepId, true);
                // Cloning gives each row its own report object. Reusing one instance would
                // recreate its document for the next row and lose the pages already rendered. When
                // the lookup yields nothing, the built-in report is used.
                var report = cachedReport != null
                    ? ReportCopyHelper.Clone(cachedReport)
                    : new CustomerCreditReport();

                report.DataSource = new[] { ds };
                await report.CreateDocumentAsync();
                reports.Add(report);
            }

            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
            PrintHelperEx.QuickPrintReport(reportMerge, window, quickPrint, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Prints stored credits by id, one rendered report per credit, merged into one document
        /// and sent through the awaited PrintReportAsync with no quick print option and no copies.
        /// </summary>
        public async Task<bool> PrintReportByIds(BaseChildControl window, IList<long> ids,
            bool printCurrency)
        {
            //Get printer settings
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.CustomerCreditPdfPrinter;
            //Fill stream
            var dataSources = await _customerCreditReportService.CreateDataSources(ids, printCurrency);
            await _reportStreamManager.FillStream(dataSources.ToList().Select(x => (ICompanyLogo)x).ToList());

            // Only the first row's form settings decide whether item images are loaded for every
            // row. An empty result leaves the condition false.
            if (dataSources.FirstOrDefault()?.FormBuilderFields?.ShowImageColumn == true)
            {
                await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => (IItemImage)x).ToList());
            }

            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();
            var reports = new List<XtraReport>();
            
            var customReports = await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.CustomerCreditReport });
            long? customRepId = customReports.FirstOrDefault()?.Id;
            
            foreach (var ds in dataSources)
            {
                var cachedReport = await _reportSettingsCacheManager.GetById(customRepId, true);
                var report = cachedReport != null
                    ? ReportCopyHelper.Clone(cachedReport)
                    : new CustomerCreditReport();

                report.DataSource = new[] { ds };
                await report.CreateDocumentAsync();
                reports.Add(report);
            }

            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
            await PrintHelperEx.PrintReportAsync(reportMerge, window, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Public entry to the protected PDF save, with the same arguments.
        /// </summary>
        public async Task<string> CreateReport(string fileName,
            Func<CustomerCreditModel, string[], bool> afterSaveAction,
            BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel> param,
            bool ignoreShowDialog = false)
        {
            return await CreatePdfReport(fileName, afterSaveAction, param, ignoreShowDialog);
        }

        protected override async Task<string> CreatePdfReport(string fileName,
            Func<CustomerCreditModel, string[], bool> afterSaveAction,
            BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel> param,
            bool ignoreShowDialog = false)
        {
            var path = default(string);
            // The dialog is shown only when the parameters ask for it and the caller does not
            // suppress it. Otherwise the given name is passed through the unique name check.
            if (param.NeedShowDialog && !ignoreShowDialog)
            {
                var dialog = new SaveFileDialog
                {
                    FileName = fileName,
                    Filter = "PDF|*.pdf"
                };

                // Cancelling leaves path null, so nothing is written and null is returned.
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    path = dialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    path = _uniqueFileNameChecker.CheckFile(fileName);
                }
                catch (Exception ex)
                {
                    // A failed name check is only logged. Path stays null, so the method writes
                    // nothing and returns null.
                    LoggerFactory.Logger.Error(ex);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                using var stream = await _customerCreditReportService.CreateReport(param.Model, param.Items, param.PrintCurrency);
                // The stream is rewound so the copy starts at the first byte, wherever the report
                // service left its position.
                stream.Seek(0, SeekOrigin.Begin);
                
                await using (var fileStream = File.Create(path))
                {
                    StreamHelper.CopyStream(stream, fileStream);
                }

                // With QuickSave the saved file is opened at once and afterSaveAction is not
                // called. Otherwise the action gets the model and the one saved path.
                if (param.QuickSave)
                {
                    //Open preview directly
                    FileHelperEx.OpenFile(path);
                }
                else
                {
                    //Invoke action after save
                    afterSaveAction?.Invoke(param.Model, new [] { path });
                }
            }
            // Returns the written path, or null or empty when no file was written.
            return path;
        }
        
        protected override SendEmailModel Map(CustomerCreditModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
        {
            var customerEmail = model.Customer?.AdditionalInfo?.Email;
            // The model is changed in place: the current user's name is set on it, and because the
            // model is also the template order, the e-mail template can read it.
            model.UserName = _securityManager.CurrentUser?.FullName;
            return new SendEmailModel
            {
                OrderId = model.Id,
                CustomerId = model.Customer?.Id,
                TemplateOrder = model,
                PageType = PageType.CustomerCredit,
                EmailTemplateActionType = model.Status == CustomerCreditStatus.Draft ? EmailTemplateActionType.Created : EmailTemplateActionType.Approved,
                FilePaths = filePath,
                Email = string.IsNullOrWhiteSpace(customerEmail) ? null : new [] { customerEmail },
                LinkedAttachmentSources = linkedSources?.Select(x => new LinkedAttachmentSourceModel{ LinkedSourceId = x.Key,SourceType = x.Value }).ToArray()
            };
        }
        
        protected override string GetFileName(CustomerCreditModel model)
        {
            // For example, number 42 with no company name gives "CustomerCredit_42.pdf". With a
            // company name, its e-mail formatted form is appended after "_from_".
            return string.IsNullOrEmpty(model.CompanyNameSettings) ? $"CustomerCredit_{model.Number}.pdf"
                : $"CustomerCredit_{model.Number}_from_{model.CompanyNameSettings.GetEmailFormattedCompanyName()}.pdf";
        }
        
        protected override async Task<string> SaveReportInternal(Func<CustomerCreditModel, string[], bool> afterSaveAction,
            BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel> param,
            bool ignoreShowDialog = false)
        {
            var companySettings = await  _companySettingsProvider.Get();
            // GetFileName reads CompanyNameSettings, so it is filled from the company settings
            // before the base save goes on.
            param.Model.CompanyNameSettings = companySettings.CompanyName;
            return await base.SaveReportInternal(afterSaveAction, param, ignoreShowDialog);
        }

        /// <summary>
        /// Prints one stored credit with the given custom layout, or with the first custom layout of
        /// the report type when none is given; the built-in report is used when there is no layout.
        /// Returns true when the given layout could not be loaded, so the caller can warn that the
        /// template is not valid. Quick print skips the preview. The template parameters have no
        /// field in the credit report data source, so they do not change the printout.
        /// </summary>
        public async Task<bool> PrintCustomerSalesOrder(long? id, long? templateId, ReportTypes reportType,
            bool printCurrency, PrintTemplateParameters parameters, bool quickPrint)
        {
            if (id == null)
            {
                return false;
            }

            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.CustomerCreditPdfPrinter;
            var dataSources = await _customerCreditReportService.CreateDataSources(new List<long> { id.Value }, printCurrency);
            // The data source is built for a single id, and then logos and optional item images
            // are loaded as in the other print paths.
            await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());

            if (dataSources.FirstOrDefault()?.FormBuilderFields?.ShowImageColumn == true)
            {
                await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => (IItemImage)x).ToList());
            }

            // An explicit template wins. Without one, the first custom layout of the requested
            // report type is used.
            var layoutId = templateId;
            if (layoutId == null)
            {
                var customReports = await _customReportService.Load(new CustomReportFilter { Type = reportType });
                layoutId = customReports.FirstOrDefault()?.Id;
            }

            var layout = layoutId != null ? await _reportSettingsCacheManager.GetById(layoutId, true) : null;
            // Only a given template that cannot be loaded counts as invalid. A missing fallback
            // layout is not reported and quietly falls back to the built-in report.
            var templateNotValid = templateId != null && layout == null;

            var report = layout != null
                ? ReportCopyHelper.Clone(layout)
                : new CustomerCreditReport();
            // Unlike the merged print paths, all rows are bound to one report, and no window is
            // passed to the print call.
            report.DataSource = dataSources.ToArray();
            await report.CreateDocumentAsync();
            PrintHelperEx.QuickPrintReport(report, null, quickPrint, selectedPrinter);

            return templateNotValid;
        }

        /// <summary>
        /// Passes the filter straight to the report service and returns its Excel stream without
        /// reading it.
        /// </summary>
        public async Task<Stream> CreateCustomerCreditListExcelReport(CustomerCreditReportFilter filter)
        {
            return await _customerCreditReportService.CreateCustomerCreditListExcelReport(filter);
        }

        /// <summary>
        /// Prints credits built from the given sale order returns, with copies and quick print
        /// handled as in PrintReport. The layout is looked up once before the loop, and a clone is
        /// still rendered for each row.
        /// </summary>
        public async Task<bool> PrintReportBySaleOrderReturns(BaseChildControl window, List<long> saleOrderIds,
            bool printCurrency, bool quickPrint = false, int copiesCount = 1)
        {
            var companySettings = await  _companySettingsProvider.Get();

            //Get printer settings
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.CustomerCreditPdfPrinter;
            //Fill stream
            var dataSources = await _customerCreditReportService.CreateDataSourcesBySaleOrderReturns(saleOrderIds, printCurrency);
            await _reportStreamManager.FillStream(dataSources.ToList().Select(x => (ICompanyLogo)x).ToList());
            if (dataSources.FirstOrDefault()?.FormBuilderFields?.ShowImageColumn == true)
            {
                await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => (IItemImage)x).ToList());
            }
            
            // Copies are expanded after the streams are filled, so logos and images are loaded
            // once per distinct row. For example, 2 rows with copiesCount 2 give 4 rendered
            // reports, in the order A, A, B, B.
            if (copiesCount > 1)
            {
                dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
            }

            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();
            var reports = new List<XtraReport>();
            
            var customReports = await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.CustomerCreditReport });
            long? customRepId = customReports.FirstOrDefault()?.Id;
            var cachedReport = await _reportSettingsCacheManager.GetById(customRepId, true);
            foreach (var ds in dataSources)
            {
                var report = cachedReport != null
                    ? ReportCopyHelper.Clone(cachedReport)
                    : new CustomerCreditReport();

                report.DataSource = new[] { ds };
                await report.CreateDocumentAsync();
                reports.Add(report);
            }

            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
            PrintHelperEx.QuickPrintReport(reportMerge, window, quickPrint, selectedPrinter);
            return true;
        }
    }
}
