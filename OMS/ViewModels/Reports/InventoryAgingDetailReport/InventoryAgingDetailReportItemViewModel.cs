/*
 * Wraps one row of the inventory aging detail report for display, exposing its model's fields
 * read-only except Id, which writes back through SetProperty. Each row keeps a link to its parent
 * report view model and its own selection flag. Setting selection through ISelectableItemViewModel
 * updates the flag and then tells the parent to recompute, while SetSelection alone only updates
 * the flag and raises Selected.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.InventoryAgingDetailReport
{
    /// <summary>
    ///     View model class for <see cref="InventoryAgingDetailReportItemDto" />
    /// </summary>
    public class InventoryAgingDetailReportItemViewModel : NotificationObject<InventoryAgingDetailReportItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<InventoryAgingDetailReportViewModel> _parentViewModel;
        private bool _selected;

        public InventoryAgingDetailReportViewModel ParentViewModel
        {
            // Returns null when no parent has been assigned, because the wrapper field is still
            // null.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InventoryAgingDetailReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string Name => Model.Name;

        public string Description => Model.Description;

        public DateTime? AccurateDate => Model.AccurateDate;

        public decimal AccurateAmount => Model.AccurateAmount;

        public decimal Qty => Model.Qty;

        public decimal NumberOfDays => Model.NumberOfDays;

        /// <summary>
        /// The enum value is turned into display text by AttributeHelper.GetName rather than shown
        /// raw.
        /// </summary>
        public string Aging => AttributeHelper.GetName(Model.Aging);

        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The parent is notified only on this interface path, after the flag is stored, so the
        /// parent sees the new value when it recomputes.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
    }
}
