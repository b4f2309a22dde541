/*
 * Backs a panel for choosing a single vendor to apply to the selected items of an
 * ApproveQuoteEditViewModel. InitData copies only the visible vendors into a new collection, so
 * this list is separate from the caller's, though the vendor objects are shared. CanSave permits
 * saving only when exactly one vendor has IsSelectedForApplyToItem set, and Save passes that
 * vendor to ParentViewModel.ApplyVendorToSelectedItems before closing. ParentViewModel is assigned
 * by the caller and is dereferenced in Save.
 */
using MireDex.Client.Utils;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Quoting.ViewModels.ApproveQuote
{
    public class SelectVendorPanelViewModel : DetailedPanelViewModel
    {
        private ObservableRangeCollection<ApproveVendorQuoteViewModel> _vendors;

        public ObservableRangeCollection<ApproveVendorQuoteViewModel> Vendors
        {
            get => _vendors;
            set => SetProperty(() => Vendors, ref _vendors, value);
        }

        /// <summary>
        /// Set from outside rather than through the constructor.
        /// </summary>
        public ApproveQuoteEditViewModel ParentViewModel { get; set; }

        public SelectVendorPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) :
            base(validationManager, viewParams, navigationManager, messenger)
        { }

        protected override Task InitData(object param)
        {
            // E.g. three vendors with one hidden give a two-item list; hidden vendors cannot be
            // picked here.
            var vendors = ((ObservableRangeCollection<ApproveVendorQuoteViewModel>)param)
                .Where(c => c.IsVisible)
                .ToList();

            // Assigning through the property raises change notification via SetProperty, so the
            // bound list refreshes.
            Vendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>(vendors);

            return Task.CompletedTask;
        }

        protected override void ClearDataInternal()
        { }

        protected override bool CanSave()
        {
            // Save is allowed only when exactly one vendor is marked.
            return Vendors?.Count(c => c.IsSelectedForApplyToItem) == 1;
        }

        protected override Task Save()
        {
            // The loop does not stop at the first match; under CanSave's exactly-one rule it
            // applies a single vendor.
            foreach (var vendor in Vendors)
            {
                if (vendor.IsSelectedForApplyToItem)
                {
                    ParentViewModel.ApplyVendorToSelectedItems(vendor);
                }
            }

            ClosePanel();

            return Task.CompletedTask;
        }

        protected override void ClosePanel()
        {
            // No selection state is reset here, so IsSelectedForApplyToItem flags stay set on the
            // shared vendor objects after the panel closes.
            base.ClosePanel();
            ClearDataInternal();
        }
    }
}
