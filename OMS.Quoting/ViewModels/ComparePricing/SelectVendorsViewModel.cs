/*
 * Lets the user pick one of the vendor rows and hands it to the parent approve-quote view model,
 * whose ApplyVendorToSelectedItems does the applying. Save is enabled only when some row has
 * IsSelectedForApplyToItem set, and the first such row is the one passed on; on destroy each
 * vendor row is destroyed before base cleanup.
 */
using System.Linq;
using MireDex.Client.Commands;
using OMS.Quoting.ViewModels.ApproveQuote;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.ComparePricing;

public class SelectVendorsViewModel : ValidationViewModel
{
    #region Fields

    private ObservableRangeCollection<ApproveVendorQuoteViewModel> _vendors;
    /// <summary>
    /// Weak reference to the parent screen; ParentViewModel returns null if it was never set or the
    /// parent has been collected.
    /// </summary>
    private WeakReferenceEx<ApproveQuoteEditViewModel> _parentViewModel;

    #endregion

    #region Constructors

    public SelectVendorsViewModel(IValidationManager validationManager,
        NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    #endregion

    #region Commands

    /// <summary>
    /// Save is enabled only while CanSave finds a row flagged IsSelectedForApplyToItem.
    /// </summary>
    public DelegateCommand SaveCommand => GetCommand<DelegateCommand>(() => SaveCommand, Save, CanSave);

    #endregion

    #region Properties

    public ObservableRangeCollection<ApproveVendorQuoteViewModel> Vendors
    {
        get => _vendors;
        set => SetProperty(() => Vendors, ref _vendors, value);
    }

    public ApproveQuoteEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ApproveQuoteEditViewModel>(value);
    }

    #endregion

    #region Destroy

    protected override void DestroyInternal()
    {
        if (Vendors != null)
        {
            foreach (var vendor in Vendors)
            {
                vendor.Destroy();
            }
		}

        base.DestroyInternal();
    }

    #endregion

    #region Command actions

    private bool CanSave()
    {
        // A null Vendors list counts as nothing selected, so the command stays disabled.
        return Vendors?.Any(c => c.IsSelectedForApplyToItem) == true;
    }

    private void Save()
    {
        // If several rows are flagged, only the first in list order is passed on.
        var vendorToSave = Vendors.FirstOrDefault(x => x.IsSelectedForApplyToItem);

        ParentViewModel.ApplyVendorToSelectedItems(vendorToSave);
    }

    #endregion
}
