/*
 * Transfer order report service for third-party-logistics output. Through the base class's
 * CreatePdfReport hook it writes an Excel workbook, not a PDF, to a unique path, and then passes
 * that path to the supplied after-save action. Its email mapping attaches those files with no
 * recipients and hides the envelope buttons and template choice. File names end in .xlsx so they
 * match the written content.
 */
using OMS.Domain.Models.TransferOrder;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System;
using OMS.Domain.Models.Email;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils.Helpers;
using MireDex.Client.Utils;
using OMS.Shared.Common.Helpers;
using NLog;
using OMS.Core.Managers.Interfaces;
using OMS.ViewModels.Core.Report;
using HistoryService = OMS.Remote.Services.Orders.TransferOrder.TransferOrderReportService;

namespace OMS.Helpers.Report
{
    public class TransferOrder3PlPrintService : BaseOrderReportService<TransferOrderModel, TransferOrderItemModel, BaseOrderReportParam<TransferOrderModel,TransferOrderItemModel>>
    {
        private readonly UniqueFileNameChecker _uniqueFileNameChecker;
        private readonly HistoryService _transferOrderReportService;

        public TransferOrder3PlPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory, ViewParams viewParams, ISendEmailManager sendManager, UniqueFileNameChecker uniqueFileNameChecker, HistoryService transferOrderReportService) : base(dialogHelper, loggerFactory, viewParams, sendManager)
        {
            _uniqueFileNameChecker = uniqueFileNameChecker;
            _transferOrderReportService = transferOrderReportService;
        }

        /// <summary>
        /// Forwards to the remote report service, which builds the workbook stream.
        /// </summary>
        public async Task<Stream> Create3PlExcelReport(TransferOrderModel model, IList<TransferOrderItemModel> items)
        {
            return await _transferOrderReportService.Create3PlExcelReport(model, items);
        }

        protected override async Task<string> CreatePdfReport(string fileName, Func<TransferOrderModel, string[], bool> afterSaveAction, BaseOrderReportParam<TransferOrderModel, TransferOrderItemModel> param, bool ignoreShowDialog = false)
        {
            try
            {
                // CheckFile supplies the target path. FileMode.CreateNew throws if a file already
                // exists there, and that exception is caught below.
                var fullPath = _uniqueFileNameChecker.CheckFile(fileName);

                using (var outputStream = await Create3PlExcelReport(param.Model, param.Items))
                using (var fs = new FileStream(fullPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 8192, true))
                {
                    await outputStream.CopyToAsync(fs);
                }

                // The return value of afterSaveAction is ignored, and the path is returned
                // whatever it reports.
                afterSaveAction(param.Model, new[] { fullPath });

                return fullPath;
            }
            catch (Exception ex)
            {
                // Any failure while resolving the path, building the workbook or writing it is
                // logged, and the method then returns null so callers see that no file was saved.
                LoggerFactory.Logger.Error(ex);
            }

            return null;
        }

       

        /// <summary>
        /// ext and linkedSources are not used. The recipient list starts empty for the user to fill
        /// in the email screen.
        /// </summary>
        protected override SendEmailModel Map(TransferOrderModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, OMS.Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
        {
            return new SendEmailModel
            {
                OrderId = model.Id,
                TemplateOrder = model,
                EmailTemplateActionType = EmailTemplateActionType.Default,
                FilePaths = filePath,
                Email = Array.Empty<string>(),
                HideEnvelopeButtons = true,
                HideEmailTemplate = true,
                PageType = Domain.Enums.PageType.TransferOrderReports,
            };
        }


        protected override string GetFileName(TransferOrderModel model)
        {
            // Only the date is in the name, so two exports of one order on the same day share a
            // base name, and CreatePdfReport leaves any clash to CheckFile.
            return $"{model.Number}_{DateTime.Now:yyyy-MM-dd}.xlsx";
        }
    }
}
