/*
 * Wraps one VendorListDto as a row in the vendor balance summary list, exposing its name and
 * balance read-only while Id reads and writes the Model. Selection is held here and changes only
 * through SetSelection, so Selected is raised on every change.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.VendorBalanceSummaryReport
{
    public class VendorBalanceSummaryReportItemViewModel : NotificationObject<VendorListDto>, IBaseListItemModel
    {
        private WeakReferenceEx<VendorBalanceSummaryReportViewModel> _parentViewModel;
        public VendorBalanceSummaryReportViewModel ParentViewModel
        {
            // Null until a parent has been assigned.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<VendorBalanceSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => Model.Id = value;
        }

        public string VendorName => Model.Name;

        public decimal OpenBalance => Model.Balance;

        private bool _selected;
        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}
