/*
 * Holds one customer-credit item's row in the vendor-credit panel: its identifier, name and
 * description, the vendor and labels picked for it, and a vendor list filled by name search. The
 * search command calls SearchVendorsByName, which asks VendorService for one page of matches and
 * either starts a new list or appends to the current one. The panel view model reads
 * CustomerCreditItemIdentifier, SelectedVendor and SelectedLabels when it saves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.VendorCredit.Create;

namespace OMS.ViewModels.CustomerCredit.Edit.Panels.CreateVendorCreditPanel;

public class CreateVendorCreditItemViewModel : NotificationObject
{
    #region private properties

    private readonly VendorService _vendorService;

    #endregion

    #region protected properties

    private ObservableRangeCollection<VendorListDto> _vendors;

    private VendorListDto _selectedVendor;

    private List<LabelDto> _selectedLabels;
    #endregion

    #region ctor

    public CreateVendorCreditItemViewModel(VendorService vendorService)
    {
        _vendorService = vendorService;
    }

    #endregion

    #region commands

    public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    #endregion

    #region props

    public Guid CustomerCreditItemIdentifier { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    
    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set => _selectedVendor = value;
    }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set => _vendors = value;
    }
    
    public List<LabelDto> SelectedLabels
    {
        get => _selectedLabels;
        set => _selectedLabels = value;
    }

    #endregion

    #region methods
    /// <summary>
    /// A Skip of 0 marks a fresh search, so the list is replaced and the change is raised by hand,
    /// because the Vendors setter does not notify. Any later page is appended to the existing
    /// collection, so a first-page search must have created it. Returns true only when this page
    /// brought back at least one vendor.
    /// </summary>
    private async Task<bool> SearchVendorsByName(Domain.Models.Filter.SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
        
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            RaisePropertyChanged(() => Vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        return vendors.Any();
    }

    #endregion
}
