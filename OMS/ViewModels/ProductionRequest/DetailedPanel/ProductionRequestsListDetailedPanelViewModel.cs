/*
 * Hosts a production request list inside a detailed panel, where the user picks requests to return
 * to the caller or to export barcodes for. InitData sets up the embedded list once, telling it to
 * exclude items without landed cost and pointing it back at this panel. Save is enabled only while
 * at least one row is selected. It passes the selected request models out through ViewParams under
 * "OutputParameter" before the base save runs. Clearing empties the list's rows and filter, and
 * destruction tears the list down and drops the reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ProductionRequest.List;
using OMS.Models.Shared.ProductionRequest;
using MireDex.Client.Utils;
using OMS.Reports.Client.Services;
using OMS.ViewModels.AdminVerification;
using OMS.Utils.Helpers;
using OMS.Reports.DataSources;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.ProductionRequest.DetailedPanel
{
    public partial class ProductionRequestsListDetailedPanelViewModel : DetailedPanelViewModel
    {
        private readonly ReportDataSourceService _reportService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly MessageDialog _messageDialog;
        private readonly DialogHelper _dialogHelper;

        public ProductionRequestsListDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ProductionRequestsListViewModel productionRequestList,
            ReportDataSourceService reportService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            MessageDialog messageDialog,
            DialogHelper dialogHelper
            ) : base(
            validationManager,
            viewParams,
            navigationManager,
            messenger
            )
        {
            ProductionRequestList = productionRequestList;
            _reportService = reportService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _messageDialog = messageDialog;
            _dialogHelper = dialogHelper;
        }

        public MireDex.Client.Commands.SimpleAsyncDelegateCommand ExportItemBarcodesCommand =>
            GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes);

        public ProductionRequestsListViewModel ProductionRequestList { get; private set; }

        protected override async Task InitData(object param)
        {
            // The IsInitialized check stops the list from being configured and loaded again each
            // time InitData runs.
            if (!ProductionRequestList.IsInitialized)
            {
                ProductionRequestList.ExcludeNotLandedCostItems = true;

                ProductionRequestList.ParentViewModel = this;

                await ProductionRequestList.Initialize();
            }
        }

        protected override void ClearDataInternal()
        {
            // Guarded so that clearing after DestroyInternal, or before the list was ever
            // initialized, does nothing.
            if (ProductionRequestList != null && ProductionRequestList.IsInitialized)
            {
                ProductionRequestList.Items?.Clear();
                ProductionRequestList.NoItems = true;
                ProductionRequestList.ClearFilterCommand?.Execute(null);
            }
        }

        protected override bool CanSave()
        {
            // Without a list the null-conditional yields a null count, and null > 0 is false, so
            // saving is disabled. Two selected rows give 2 > 0, which is true.
            return ProductionRequestList?.Items.Count(x => x.Selected) > 0;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (ProductionRequestList != null)
            {
                ProductionRequestList.Destroy();
                // Nulling the reference sends ClearDataInternal and CanSave down their no-list
                // paths afterwards.
                ProductionRequestList = null;
            }
        }

        protected override async Task Save()
        {
            var selectedItems = ProductionRequestList.Items.Where(x => x.Selected).ToList();

            // When nothing is selected, "OutputParameter" is not written, so whatever ViewParams
            // already held under that key stays.
            if (selectedItems.Count > 0)
            {
                ViewParams["OutputParameter"] = selectedItems.Select(x => x.Model).ToList();
            }

            await base.Save();
        }

        /// <summary>
        /// Saves the server's barcode export of the selected requests to a file the user picks.
        /// Nothing is requested when no request is selected or the dialog is cancelled.
        /// </summary>
        private async Task ExportItemBarcodes()
        {
            var ids = GetSelectedRequestIds();
            if (ids.Count == 0)
            {
                return;
            }

            var saveDialog = new Microsoft.Win32.SaveFileDialog()
            {
                FileName = "Production Request Barcodes",
                DefaultExt = ".xlsx",
                Filter = "Excel files|*.xlsx"
            };

            if (saveDialog.ShowDialog() != true)
            {
                return;
            }

            // The report stream is obtained before the file is opened, so a failing report call
            // creates no file. FileMode.Create overwrites an existing file of the chosen name.
            await using (var stream = await _reportService.BuildProductionRequestBarcodesExcelReport(ids))
            await using (var fs = new System.IO.FileStream(saveDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                await stream.CopyToAsync(fs);
            }
        }

        /// <summary>
        /// Collects the ids of selected rows, skipping rows with no model or no id and removing
        /// duplicates. With no list it returns an empty list, which makes ExportItemBarcodes stop
        /// early.
        /// </summary>
        private IList<long> GetSelectedRequestIds()
        {
            var items = ProductionRequestList?.Items;
            if (items == null)
            {
                return new List<long>();
            }

            return items
                .Where(x => x.Selected && x.Model?.Id.HasValue == true)
                .Select(x => x.Model.Id.Value)
                .Distinct()
                .ToList();
        }
    }
}
