/*
 * Exports the sales dashboard to an Excel file and keeps the per-warehouse POS blocks in step with
 * the warehouse selection. It also declares a plain data model for diagram points. OpenExcelReport
 * asks for a save path, then builds the report from the export filter while a loading indicator
 * shows. It copies the resulting stream to the chosen file and opens its folder. UpdatePosBlocks
 * compares SelectedWarehouses with PosBlocks and clears, adds or removes blocks to match, then
 * saves the selected warehouse ids through the layout manager.
 */
namespace OMS.ViewModels.Dashboard
{
    #region Header

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using Microsoft.Win32;

    using OMS.Models.Shared.Dashboard.Filter;
    using OMS.Models.Shared.Warehouse;
    using OMS.Shared.Common.Enums;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Locators;
    using OMS.ViewModels.Reports;

    #endregion
    public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
    {
        #region Methods
        private async Task OpenExcelReport()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                FileName = $"Sales_Dashboard_{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.xlsx",
                Filter = "XLSX|*.xlsx"
            };

            // ShowDialog returns bool?, so only an explicit true (the user confirmed a path)
            // continues; cancel skips the whole export.
            if (saveFileDialog.ShowDialog() == true)
            {
                DashboardSalesFilterModel filter = GetExportFilter();
                // ShowLoading runs the report task with the Wait callback, so the busy indicator
                // covers the time the service spends building the report.
                Stream stream = await WaiterExtension.ShowLoading(_reportService.BuildSalesDashboardExcelReport(filter), Wait);

                await using (FileStream fileStream = File.Create(saveFileDialog.FileName))
                {
                    // Rewinding first makes CopyToAsync write the whole report, wherever the
                    // returned stream's position was left.
                    stream.Seek(0, SeekOrigin.Begin);
                    await stream.CopyToAsync(fileStream);
                }

                _dialogHelper.OpenFolder(saveFileDialog.FileName, true); ;
            }
        }

        private async Task UpdatePosBlocks()
        {
            // Paired with Wait(false) in the finally block, so the busy state is cleared even on
            // the early return or on an exception.
            Wait(true);

            try
            {
                if (CanCheckWarehouseSelection)
                {
                    if (!SelectedWarehouses.Any())
                    {
                        // With nothing selected the blocks are replaced by an empty collection and
                        // the method returns before SaveData, so an empty selection is not saved.
                        PosBlocks = new ObservableCollection<DashboardPosGroupBlockViewModel>();
                        return;
                    }
                    else if (SelectedWarehouses.Count >= PosBlocks.Count)
                    {
                        // A selection at least as large as the current blocks counts as additions:
                        // only warehouses without a block get one, and existing blocks keep their
                        // state; e.g. blocks A,B and selection A,B,C give toAdd = C.
                        var toAdd = SelectedWarehouses.Where(x => PosBlocks.All(c => c.WarehouseId != x.Id)).ToList();

                        List<DashboardPosGroupBlockViewModel> list = new List<DashboardPosGroupBlockViewModel>();

                        foreach (WarehouseDto selectedWarehouse in toAdd)
                        {
                            var posBlock = DependencyLocatorBase.Resolve<DashboardPosGroupBlockViewModel>();

                            // Id!.Value throws if a selected warehouse has no Id, so additions
                            // expect every selected warehouse to carry one.
                            posBlock.WarehouseId = selectedWarehouse.Id!.Value;
                            posBlock.WarehouseName = selectedWarehouse.Name;

                            // Blocks are initialized one after another before they join the
                            // collection.
                            await posBlock.Initialize();

                            list.Add(posBlock);
                        }

                        // Existing and new blocks are merged and sorted by warehouse name, and a
                        // new collection is assigned instead of inserting into the bound one.
                        var orderBy = PosBlocks.Concat(list).OrderBy(x => x.WarehouseName);

                        PosBlocks = new ObservableCollection<DashboardPosGroupBlockViewModel>(orderBy);
                    }
                    else
                    {
                        // A smaller selection removes only the first block whose warehouse is no
                        // longer selected; e.g. blocks A,B,C with selection A,C remove B. If none
                        // matches, toRemove is null and nothing is removed.
                        var toRemove = PosBlocks.FirstOrDefault(x => SelectedWarehouses.All(c => c.Id != x.WarehouseId));

                        PosBlocks.Remove(toRemove);
                    }

                    // Warehouses without an Id are skipped here, unlike the add branch above.
                    var warehouseIds = SelectedWarehouses.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

                    await WaiterExtension.ShowLoading(_layoutManagerService.SaveData(LayoutManagerTableId, warehouseIds), Wait);
                }
            }
            finally
            {
                Wait(false);
            }
        }
        #endregion
    }

    public class DiagramItemModel
    {
        #region Properties

        public long? Id { get; set; }
        public string Ids { get; set; }

        public string Label { get; set; }
        public int Hour { get; set; }
        public int Count { get; set; }

        public decimal TotalAmount { get; set; }

        public DashboardPaymentType? PaymentType { get; set; }

        #endregion
    }
}
