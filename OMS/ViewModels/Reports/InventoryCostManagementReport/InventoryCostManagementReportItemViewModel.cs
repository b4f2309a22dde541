/*
 * Wraps one row of the inventory cost management report for the list. Every field except Cost is
 * read-only. Editing Cost through its setter passes the new value up to the parent report through
 * BulkSetCost. SetCost changes the model and raises the notification without calling the parent,
 * so a value can be applied to a row without going back to the parent. Selection is kept in a
 * private flag that only SetSelection changes.
 */
using System;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Reports.InventoryCostManagementReport
{
    public class InventoryCostManagementReportItemViewModel : 
        NotificationObject<InventoryCostManagementItemDto>,
        IBaseListItemModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<InventoryCostManagementReportViewModel> _parentViewModel;
        /// <summary>
        /// The getter reads Target from the wrapper stored by the setter and returns null while no
        /// parent has been assigned.
        /// </summary>
        public InventoryCostManagementReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InventoryCostManagementReportViewModel>(value);
        }

        public long? Id { get; set; }

        public string ItemName => Model.Name;

        public string Description => Model.Description;

        public string AddedBySourceNumber => Model.AddedBySourceNumber;

        public string UsedBySourceNumber => Model.UsedBySourceNumber;

        public string Warehouse => Model.Warehouse;

        public DateTime? ReceiveDate => Model.ReceiveDate;

        public decimal? StockQty => Model.StockQty;

        public decimal? AdjustQty => Model.AdjustQty;

        public decimal? Cost
        {
            get => Model.Cost;
            set
            {
                // The parent is told only when SetProperty returns true, so assigning a value that
                // SetProperty rejects does not reach BulkSetCost.
                if (SetProperty(() => Cost, () => Model.Cost, Model, value))
                {
                    ParentViewModel.BulkSetCost(value);
                }
            }
        }

        private bool _selected;

        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false, true);
        }

        /// <summary>
        /// Setting selection through the interface also calls the parent's SelectionChanged, while
        /// SetSelection alone updates only this row and raises Selected.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        public void SetCost(decimal? cost)
        {
            Model.Cost = cost;
            RaisePropertyChanged(() => Cost, false, true);
        }
    }
}
