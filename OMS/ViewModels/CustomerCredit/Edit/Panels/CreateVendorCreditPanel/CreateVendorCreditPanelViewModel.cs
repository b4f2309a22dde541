/*
 * Lets the user pick vendors for customer-credit items that have no vendor yet, and hands the
 * choices back to the caller. InitData loads vendors and wraps each such item in its own
 * CreateVendorCreditItemViewModel. SearchVendorsByName pages a panel-level vendor list for a
 * vendor common to all items. Save and Skip both put a CreateVendorCreditPanelResult into
 * ViewParams under "OutputParameter" before the base save runs, and ClearDataInternal resets the
 * selections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.VendorCredit.Create;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.CustomerCredit.Edit.Panels.CreateVendorCreditPanel.Models;

namespace OMS.ViewModels.CustomerCredit.Edit.Panels.CreateVendorCreditPanel;

public class CreateVendorCreditPanelViewModel : DetailedPanelViewModel<IList<CustomerCreditItemModel>>
{
    #region private properties

    private readonly VendorService _vendorService;
    private readonly LabelService _labelService;

    #endregion

    #region protected properties

    private List<CreateVendorCreditItemViewModel> _customerCreditItems;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    private ObservableRangeCollection<NameDto> _labels;

    #endregion

    #region ctor

    public CreateVendorCreditPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, VendorService vendorService, LabelService labelService) : base(validationManager,
        viewParams, navigationManager, messenger)
    {
        _vendorService = vendorService;
        _labelService = labelService;
    }

    #endregion

    #region commands

    public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public SimpleAsyncDelegateCommand SkipCommand => GetAsyncCommand(() => SkipCommand, Skip);

    #endregion

    #region props

    public List<CreateVendorCreditItemViewModel> CustomerCreditItems
    {
        get => _customerCreditItems;
        set => _customerCreditItems = value;
    }
    
    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            RaisePropertyChanged(() => SelectedVendor);
        }
    }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set => _vendors = value;
    }

    public ObservableRangeCollection<NameDto> Labels
    {
        get => _labels;
        set => _labels = value;
    }

    #endregion

    #region methods


    protected override async void InitData(IList<CustomerCreditItemModel> param)
    {
        var vendors = await _vendorService.GetListForSalePurchase();
        // Only items with a null VendorId get a row. Each row is resolved from the dependency
        // locator, so it gets its own VendorService for searching.
        _customerCreditItems = param.Where(x => x.Item.VendorId == null).Select(x =>
        {
            var item = DependencyLocatorBase.Resolve<CreateVendorCreditItemViewModel>();
            item.CustomerCreditItemIdentifier = x.InternalUniqueId;
            item.Name = x.Item.DisplayName;
            // Uses the first description flagged ShowAsDefault. The result is null when
            // Descriptions is null or no description is flagged.
            item.Description = x.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text;
            item.SelectedVendor = vendors.FirstOrDefault(vendor => vendor.Id == x.Item?.VendorId);
            return item;
        }).ToList();
        
        // The list was assigned through the field, which raises nothing, so every property is
        // refreshed at once.
        RaisePropertiesChanged();
    }

    private async Task<bool> SearchVendorsByName(Domain.Models.Filter.SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
        
        // A Skip of 0 starts a new search: the list is replaced and the change is raised by hand,
        // since the setter does not notify. Later pages are appended, so a first page must come
        // before them.
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            RaisePropertyChanged(() => Vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        // Tells the caller whether this page returned any vendors.
        return vendors.Any();
    }
    
    protected override async Task Save()
    {
        // Every row is written out, even a row with no vendor picked. Null label lists become
        // empty lists, so consumers never receive a null Labels.
        ViewParams["OutputParameter"] = new CreateVendorCreditPanelResult
        {
            CommonVendor = SelectedVendor,
            Items = CustomerCreditItems.Select(x => new CreateVendorCreditByCustomerCreditItemModel
            {
                CustomerCreditItemIdentifier = x.CustomerCreditItemIdentifier,
                Vendor = x.SelectedVendor,
                Labels = x.SelectedLabels ?? new List<LabelDto>(),
            }).ToList()
        };
        await base.Save();
    }

    private async Task Skip()
    {
        // An empty result leaves both CommonVendor and Items null, but it still goes through the
        // base save like a normal save.
        ViewParams["OutputParameter"] = new CreateVendorCreditPanelResult();
        await base.Save();
    }

    protected override void ClearDataInternal()
    {
        // Vendors and Labels are left as they are; only the item rows and the common vendor are
        // reset.
        _customerCreditItems = null;
        _selectedVendor = null;
        RaisePropertiesChanged();
        
    }
    
    #endregion
}
