/*
 * Builds a 3PL purchase-order Excel workbook, saves it under a unique path and turns the order
 * into an email request. CreatePdfReport overrides the base report step but writes the Excel
 * stream from PurchaseOrderReportService to disk, then passes the saved path to the caller's
 * after-save callback. GetFileName supplies the dated .xlsx name, and Map fills the email model
 * from the order, writing editor details back onto the model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base.Security;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Report;

namespace OMS.Helpers.Report
{
    public class PurchaseOrder3PlPrintService : BaseOrderReportService<PurchaseOrderModel, PurchaseOrderItemShortModel,
        BaseOrderReportParam<PurchaseOrderModel, PurchaseOrderItemShortModel>>
    {
        private readonly UniqueFileNameChecker _uniqueFileNameChecker;
        private readonly PurchaseOrderReportService _purchaseOrderReportService;
        private readonly SecurityManager _securityManager;

        public PurchaseOrder3PlPrintService(
            DialogHelper dialogHelper,
            LoggerFactory loggerFactory,
            MireDex.Client.Utils.ViewParams viewParams,
            ISendEmailManager sendManager,
            UniqueFileNameChecker uniqueFileNameChecker,
            PurchaseOrderReportService purchaseOrderReportService,
            SecurityManager securityManager
        ) : base(dialogHelper, loggerFactory, viewParams, sendManager)
        {
            _uniqueFileNameChecker = uniqueFileNameChecker;
            _purchaseOrderReportService = purchaseOrderReportService;
            _securityManager = securityManager;
        }

        public async Task<Stream> Create3PlExcelReport(PurchaseOrderModel model, IList<PurchaseOrderItemShortModel> items)
        {
            return await _purchaseOrderReportService.Create3PlExcelReport(model, items);
        }

        protected override async Task<string> CreatePdfReport(string fileName,
            Func<PurchaseOrderModel, string[], bool> afterSaveAction,
            BaseOrderReportParam<PurchaseOrderModel, PurchaseOrderItemShortModel> param, bool ignoreShowDialog = false)
        {
            try
            {
                // The full path comes from the checker, so FileMode.CreateNew below is expected to
                // find no file there; if one exists it throws rather than overwriting.
                var fullPath = _uniqueFileNameChecker.CheckFile(fileName, null);

                using Stream excelStream = await Create3PlExcelReport(param.Model, param.Items);

                // The file is opened for asynchronous exclusive writing with an 8192-byte buffer,
                // and the using block closes it before the callback runs, so the callback sees a
                // complete file.
                using (FileStream fs =
                       new FileStream(fullPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 8192, true))
                {
                    await excelStream.CopyToAsync(fs);
                }

                // The callback's bool result is ignored; the path is returned either way.
                afterSaveAction(param.Model, new[] { fullPath });
                return fullPath;
            }
            catch (Exception e)
            {
                // Any failure, including an existing file, a report error or a throwing callback,
                // is logged, and the method returns null instead of a path.
                LoggerFactory.Logger.Error(e);
            }

            return null;
        }

        protected override SendEmailModel Map(PurchaseOrderModel model, string[] filePath, SendEmailExtModel ext = null, IList<System.Collections.Generic.KeyValuePair<long, Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
        {
            // Map changes the passed model itself: a null ext clears OrderModifications, and
            // UserName becomes null when there is no current user.
            model.OrderModifications = ext?.Changes;
            model.UserName = _securityManager.CurrentUser?.FullName;

            // Draft orders use the New template and all other statuses use Modified; Email lists
            // only non-blank contact addresses, or is null when ContactCards is null.
            return new()
            {
                OrderId = model.Id,
                VendorId = model.Vendor?.Id,
                PageType = PageType.PurchaseOrder,
                FilePaths = filePath,
                EmailTemplateActionType = model.Status == PurchaseOrderStatus.Draft ? EmailTemplateActionType.New : EmailTemplateActionType.Modified,
                Email = model.ContactCards?.Where(c => !string.IsNullOrWhiteSpace(c.Email)).Select(c => c.Email).ToArray(),
                TemplateOrder = model
            };
        }

        protected override string GetFileName(PurchaseOrderModel model)
        {
            // Example: a Draft numbered "PO-100-D" gives "PO-100_<today as yyyy-MM-dd>.xlsx",
            // while a non-draft keeps any "-D" suffix.
            var number = model.Status == PurchaseOrderStatus.Draft && model.Number.EndsWith("-D")
                ? model.Number.Remove(model.Number.Length - 2)
                : model.Number;

            // When a company name is set, the helper's formatted form is appended after "_from_".
            return string.IsNullOrEmpty(model.CompanyNameFromSettings)
                ? $"{number}_{DateTime.Now.Date:yyyy-MM-dd}.xlsx"
                : $"{number}_{DateTime.Now.Date:yyyy-MM-dd}_from_{StringHelper.GetEmailFormattedCompanyName(model.CompanyNameFromSettings)}.xlsx";
        }
    }
}
