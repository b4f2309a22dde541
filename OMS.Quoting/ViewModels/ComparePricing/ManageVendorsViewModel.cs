/*
 * Backs a vendor panel on the approve-quote screen: it searches active vendors by name, leaves out
 * those already in Vendors, and links either a searched vendor or an existing one to the parent's
 * requested items through VendorItemsService. ParentViewModel must be set before any command runs.
 * Both link actions read the parent's RequestedItems, mark it busy, refresh it, recompute its
 * totals and then close the add-vendor panel. On destroy every vendor row view model is destroyed
 * before base cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Quoting.ViewModels.ApproveQuote;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.ComparePricing;

public class ManageVendorsViewModel : ValidationViewModel
{
    #region Fields

    private readonly VendorService _vendorService;
    private readonly VendorItemsService _vendorItemsService;
    private ObservableRangeCollection<ApproveVendorQuoteViewModel> _vendors;
    private ObservableRangeCollection<VendorListDto> _searchedVendors;
    private VendorListDto _selectedVendor;
    private bool _isShowAddVendorPanel;
    /// <summary>
    /// Held weakly so this panel does not keep the parent screen alive; the Target is null if it
    /// was never assigned or the parent has been collected.
    /// </summary>
    private WeakReferenceEx<ApproveQuoteEditViewModel> _parentViewModel;

    #endregion

    #region Constructors

    public ManageVendorsViewModel(IValidationManager validationManager, VendorService vendorService, VendorItemsService vendorItemsService,
        NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _vendorService = vendorService;
        _vendorItemsService = vendorItemsService;
    }

    #endregion

    #region Commands

    /// <summary>
    /// Paged search: the command passes a SearchFilterModel whose Skip decides whether the results
    /// replace SearchedVendors or extend it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand,
            SearchVendorsByName);

    public DelegateCommand ShowAddVendorPanelCommand => GetCommand<DelegateCommand>(() => ShowAddVendorPanelCommand,
        () => { IsShowAddVendorPanel = true; });

    /// <summary>
    /// Enabled only while CanApplyVendor finds a SelectedVendor, so ApplyVendorToItems can read
    /// SelectedVendor.Id.
    /// </summary>
    public SimpleAsyncDelegateCommand ApplyVendorToItemsCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ApplyVendorToItemsCommand, ApplyVendorToItems, CanApplyVendor);

    public AsyncDelegateCommand<ApproveVendorQuoteViewModel> AssignExistVendorToItemsCommand =>
        GetAsyncCommand<AsyncDelegateCommand<ApproveVendorQuoteViewModel>, ApproveVendorQuoteViewModel>(
            () => AssignExistVendorToItemsCommand, AssignExistVendorToItems);

    #endregion

    #region Properties

    public bool IsShowAddVendorPanel
    {
        get => _isShowAddVendorPanel;
        set => SetProperty(() => IsShowAddVendorPanel, ref _isShowAddVendorPanel, value);
    }

    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set => SetProperty(() => SelectedVendor, ref _selectedVendor, value);
    }

    public ObservableRangeCollection<VendorListDto> SearchedVendors
    {
        get => _searchedVendors;
        set => SetProperty(() => SearchedVendors, ref _searchedVendors, value);
    }

    public ObservableRangeCollection<ApproveVendorQuoteViewModel> Vendors
    {
        get => _vendors;
        set => SetProperty(() => Vendors, ref _vendors, value);
    }

    public ApproveQuoteEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        // Every assignment wraps the value in a new weak reference, replacing any earlier parent.
        set => _parentViewModel = new WeakReferenceEx<ApproveQuoteEditViewModel>(value);
    }

    #endregion

    #region Destroy

    protected override void DestroyInternal()
    {
        if (Vendors != null)
        {
            // Each vendor row view model is destroyed here before the base class cleans up this
            // one.
            foreach (var vendor in Vendors)
            {
                vendor.Destroy();
            }
		}

        base.DestroyInternal();
    }

    #endregion

    #region Commands actions

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        // Only active vendors that match the name filter are requested.
        var foundVendors = await _vendorService.SearchVendors(
            VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));

        // Leaves out vendors already shown in Vendors; for example, if the search returns ids 1, 2
        // and 3 and Vendors already holds VendorId 2, results holds 1 and 3.
        var alreadySelectedVendorsIds = Vendors.Select(x => x.Model.VendorId);

        var results = foundVendors.Where(c => !alreadySelectedVendorsIds.Contains(c.Id.Value));

        // The first page (Skip 0) replaces the list, and later pages are appended to it.
        if (filter.Skip == 0)
        {
            SearchedVendors = new ObservableRangeCollection<VendorListDto>(results);
        }
        else
        {
            SearchedVendors.AddRange(results);
        }

        // Returns true when at least one vendor is left after the exclusion.
        return results.Any();
    }

    private async Task<bool> AssignExistVendorToItems(ApproveVendorQuoteViewModel vendor)
    {
        // The parent busy state is set before the service call and cleared in the finally block,
        // also when the link or the refresh throws.
        ParentViewModel.Wait();
        try
        {

        // Links the chosen existing vendor only to the requested items that are currently
        // selected; unlike ApplyVendorToItems, there is no fallback to all items.
        await _vendorItemsService.LinkVendorsToItemsAsync(new LinkVendorsToItemsModel
        {
            ItemIds = ParentViewModel.RequestedItems.Where(x => x.Selected).Select(x => x.ItemId).ToList(),
            Vendors = new List<LinkedVendorModel>
            {
                new LinkedVendorModel
                {
                    VendorId = vendor.Model.VendorId
                }
            }
        });

        // Refresh runs before GetTotalForSelectModel, and the panel is closed only if the link and
        // the refresh both complete.
        await ParentViewModel.Refresh();

        ParentViewModel.GetTotalForSelectModel();
        IsShowAddVendorPanel = false;
        }
        finally
        {
            ParentViewModel.Wait(false);
        }

        return true;
    }

    private async Task ApplyVendorToItems()
    {
        ParentViewModel.Wait();
        try
        {

        // With no selection the vendor is applied to all requested items; for example, with 3
        // requested items and none selected, all 3 item ids are sent.
        var requestedItems = ParentViewModel.RequestedItems.Where(x => x.Selected).ToList();
        if (requestedItems.Count == 0)
        {
            requestedItems.AddRange(ParentViewModel.RequestedItems);
        }

        await _vendorItemsService.LinkVendorsToItemsAsync(new LinkVendorsToItemsModel
        {
            ItemIds = requestedItems.Select(x => x.ItemId).ToList(),
            Vendors = new List<LinkedVendorModel>
            {
                new LinkedVendorModel
                {
                    VendorId = SelectedVendor.Id.Value
                }
            }
        });

        // Clearing the selection disables ApplyVendorToItemsCommand through CanApplyVendor before
        // the parent refresh.
        SelectedVendor = null;

        await ParentViewModel.Refresh();

        ParentViewModel.GetTotalForSelectModel();
        IsShowAddVendorPanel = false;
        }
        finally
        {
            ParentViewModel.Wait(false);
        }
    }

    #endregion

    #region Commands execution requirements check

    private bool CanApplyVendor()
    {
        return SelectedVendor != null;
    }

    #endregion
}
