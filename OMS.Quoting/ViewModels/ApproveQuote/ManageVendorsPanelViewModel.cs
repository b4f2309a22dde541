/*
 * Backs a panel where the user ticks which vendors to keep among the approval vendors. InitData
 * adopts the caller's collection itself, so edits touch the same vendor objects the caller holds.
 * Save calls ApplySelected on every vendor and then closes. ClosePanel, reached from Save as well,
 * resets each vendor's IsSelected to its IsVisible.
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
    public class ManageVendorsPanelViewModel : DetailedPanelViewModel
    {
        public ObservableRangeCollection<ApproveVendorQuoteViewModel> Vendors { get; set; }

        public ManageVendorsPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) :
            base(validationManager, viewParams, navigationManager, messenger)
        { }

        protected override Task InitData(object param)
        {
            // A cast keeps the caller's instance rather than copying it; a param of any other type
            // throws InvalidCastException.
            Vendors = (ObservableRangeCollection<ApproveVendorQuoteViewModel>)param;
            // Vendors is an auto-property with no notification of its own, so the view must be
            // told explicitly.
            RaisePropertyChanged(nameof(Vendors));
            return Task.CompletedTask;
        }

        protected override void ClearDataInternal()
        { }

        protected override bool CanSave()
        {
            // Before InitData, Vendors is null and null == true is false; otherwise at least one
            // ticked vendor is needed.
            return Vendors?.Any(c => c.IsSelected) == true;
        }

        protected override Task Save()
        {
            foreach (var vendor in Vendors)
            {
                vendor.ApplySelected();
            }

            ClosePanel();

            return Task.CompletedTask;
        }

        protected override void ClosePanel()
        {
            foreach (var vendor in Vendors)
            {
                // Resyncs the ticks with current visibility, e.g. a visible vendor the user
                // unticked is ticked again.
                vendor.IsSelected = vendor.IsVisible;
            }

            base.ClosePanel();
            ClearDataInternal();
        }
    }
}
