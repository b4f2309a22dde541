/*
 * Wraps one SLT summary row for a selectable list, passing vendor, warehouse and order count
 * straight through from the wrapped model and keeping its own selection flag, which raises a
 * change notification whenever it is set.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.SltSummaryReport
{
    public class SltSummaryReportItemViewModel : NotificationObject<SltSummaryListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Held through WeakReferenceEx; the getter returns null when no parent has been assigned.
        /// </summary>
        private WeakReferenceEx<SltSummaryReportViewModel> _parentViewModel;
        private bool _selected;

        public SltSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SltSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string VendorName => Model.Name;

        public string WarehouseName => Model.WarehouseName;

        public int OrderCount => Model.OrderCount;

        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The explicit interface setter goes through SetSelection, so writes made via
        /// ISelectableItemViewModel also raise the Selected notification, while the public Selected
        /// property stays read-only.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
