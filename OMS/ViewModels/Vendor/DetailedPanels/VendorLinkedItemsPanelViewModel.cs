/*
 * Drives a panel listing the items linked to one vendor. The user ticks rows and enters
 * quantities, then hands the ticked rows to a parent view model or prints or exports them as a
 * report. InitData gives the vendor id and the panel itself to a shared list view model, then
 * loads that list without awaiting. Save and CanSave both work from the list rows marked Selected.
 * Print and ExportExcel build the same report from the list's Filter and the selected row ids:
 * Print shows a preview, and ExportExcel writes an .xls file the user picks in a save dialog.
 */
using OMS.Reports.Client;
using MireDex.Client.Utils;
using OMS.Domain.Models.VendorItems;
using OMS.UnitOfMeasure.Models;
using OMS.Reports.DataSources.VendorItems;
using OMS.Reports.VendorItems;
using OMS.Remote.Mappers.Vendor;
using OMS.Remote.Services.VendorItems;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using Microsoft.Win32;
using System.IO;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Helpers;
using DevExpress.Xpf.Printing;

namespace OMS.ViewModels.Vendor.DetailedPanels
{
    public class VendorLinkedItemsPanelViewModel : DetailedPanelViewModel<long>
    {
        private WeakReferenceEx<IAddVendorItemsViewModel> _parentViewModel;
        private readonly VendorItemsReportService _vendorItemsReportService;
        private readonly VendorItemsMapper _vendorItemsMapper;
        private readonly DialogHelper _dialogHelper;

        public VendorLinkedItemsPanelViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorLinkedItemsListViewModel vendorLinkedItemsListViewModel,
            VendorItemsReportService vendorItemsReportService,
            VendorItemsMapper vendorItemsMapper,
            DialogHelper dialogHelper) : base(validationManager, viewParams, navigationManager, messenger)
        {
            VendorLinkedItemsListViewModel = vendorLinkedItemsListViewModel;
            _vendorItemsReportService = vendorItemsReportService;
            _vendorItemsMapper = vendorItemsMapper;
            _dialogHelper = dialogHelper;
        }

        public IAddVendorItemsViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IAddVendorItemsViewModel>(value);
        }

        /// <summary>
        /// The injected list instance is reused across InitData calls, which is why InitData checks
        /// IsInitialized.
        /// </summary>
        public VendorLinkedItemsListViewModel VendorLinkedItemsListViewModel { get; set; }

        public SimpleAsyncDelegateCommand PrintCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintCommand, Print);

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcel);

        protected override void InitData(long id)
        {
            VendorLinkedItemsListViewModel.VendorId = id;
            // Rows reach this panel through the list's ParentViewModel to re-run CanSave.
            VendorLinkedItemsListViewModel.ParentViewModel = this;
            // The first call initializes the list and later calls refresh it. Forget means
            // InitData returns before any data has loaded.
            if (VendorLinkedItemsListViewModel.IsInitialized)
            {
                VendorLinkedItemsListViewModel.RefreshData().Forget();
            }
            else
            {
                VendorLinkedItemsListViewModel.Initialize().Forget();
            }
        }

        protected override async Task Save()
        {
            // The parent is read from the weak wrapper without a null check, so it must be
            // assigned before Save runs. The ticked rows are passed on before the base save
            // proceeds.
            await ParentViewModel.AddVendorItems(VendorLinkedItemsListViewModel.Items
                .Where(x => x.Selected)
                .ToList());
            await base.Save();
        }

        protected override bool CanSave()
        {
            var selectedItems = VendorLinkedItemsListViewModel.Items
                .Where(x => x.Selected)
                .ToList();
            // Rows that are not ticked are ignored even if they have errors. For example, with two
            // ticked rows, one at OrderQty 0, NotZeroQtyRule fails and the result is false. With
            // none ticked, the result is false.
            return
                selectedItems.Count > 0 &&
                selectedItems.All(x => !x.HasErrors && !x.HasUnhandledErrors);
        }

        protected override void ClearDataInternal()
        {
            // ?. tolerates a list that has not been set.
            VendorLinkedItemsListViewModel?.Items.Clear();
        }

        private async Task Print()
        {
            // An empty list produces no report and no preview.
            if (!VendorLinkedItemsListViewModel.Items.Any())
            {
                return;
            }

            // Ticked rows without an Id are skipped. If nothing is ticked, an empty id list is
            // passed along with the Filter.
            var selectedVendorItems = VendorLinkedItemsListViewModel.Items
                .Where(x => x.Selected && x.Id.HasValue)
                .Select(x => x.Id!.Value).ToList();

            var vendorItemsDataSource =
                await _vendorItemsReportService.CreateVendorItemsDataSource(VendorLinkedItemsListViewModel.Filter, selectedVendorItems);

            var report = new VendorItemsReport()
            {
                DataSource = new[] { vendorItemsDataSource }
            };
            // The preview opens with no owner window.
            PrintHelper.ShowPrintPreview(null, report);
        }

        private async Task ExportExcel()
        {
            if (!VendorLinkedItemsListViewModel.Items.Any())
            {
                return;
            }

            // The filter offers only .xls files and proposes a default name. Cancelling returns
            // before any file is touched.
            var dialog = new SaveFileDialog
            {
                Filter = "Excel Document (*.xls)|*.xls",
                FileName = "vendor_items.xls"
            };

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The stream is opened on the thread pool inside TryExecuteInDialog, and
            // FileMode.Create replaces an existing file. await using disposes the stream only
            // after the export below has finished.
            await using var fileStream = await _dialogHelper.TryExecuteInDialog(() => Task.Run(() =>
                new FileStream(dialog.FileName, FileMode.Create, FileAccess.ReadWrite)));

            // The selection is gathered the same way as in Print, so both outputs contain the same
            // rows.
            var selectedVendorItems = VendorLinkedItemsListViewModel.Items
                .Where(x => x.Selected && x.Id.HasValue)
                .Select(x => x.Id!.Value).ToList();

            var vendorItemsDataSource =
                    await _vendorItemsReportService.CreateVendorItemsDataSource(VendorLinkedItemsListViewModel.Filter, selectedVendorItems);

            var report = new VendorItemsReport()
            {
                DataSource = new[] { vendorItemsDataSource }
            };

            // The export writes into the open stream and is awaited, so the data is written before
            // disposal.
            await _dialogHelper.TryExecuteInDialog(() => report.ExportToXlsAsync(fileStream));
        }
    }
}
