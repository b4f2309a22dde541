/*
 * Wraps one inventory aging summary row DTO for display in a list, exposing its fields read-only
 * and adding a selection flag that list code can toggle through ISelectableItemViewModel.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Reports.InventoryAgingSummary
{
    public class InventoryAgingSummaryReportItemViewModel : NotificationObject<InventoryAgingSummaryReportItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Held through a weak reference, so ParentViewModel returns null when it was never set or
        /// once the target is gone.
        /// </summary>
        private WeakReferenceEx<InventoryAgingSummaryReportViewModel> _parentViewModel;
        private bool _selected;

        public InventoryAgingSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string? Name => Model.Name;

        public string? Description => Model.Description;

        /// <summary>
        /// The DTO value is cast explicitly to decimal here, unlike the quantity properties, which
        /// are passed through as they are.
        /// </summary>
        public decimal AvgDaysInStock => (decimal)Model.AvgDaysInStock;

        public decimal CurrentQty => Model.CurrentQty;

        public decimal Qty30Days => Model.Qty30Days;
        public decimal Qty60Days => Model.Qty60Days;
        public decimal Qty90Days => Model.Qty90Days;
        public decimal Qty120Days => Model.Qty120Days;
        public decimal Qty180Days => Model.Qty180Days;
        public decimal Qty365Days => Model.Qty365Days;
        public decimal QtyOver365Days => Model.QtyOver365Days;
        public decimal? TotalQty => Model.TotalQty;

        public bool Selected => _selected;

        /// <summary>
        /// Selection is stored locally rather than in the DTO, and the notification is raised even
        /// when the value does not change.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The interface setter goes through SetSelection, so selection set through the interface
        /// also raises the notification.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
