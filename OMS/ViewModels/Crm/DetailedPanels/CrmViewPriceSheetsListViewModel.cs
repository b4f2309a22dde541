/*
 * Narrows the opportunities list to one brand and a set of customers supplied by a host panel,
 * instead of the search panel's filter fields. The host sets SelectedBrandId and
 * SelectedCustomerIds, and ApplyLinkedInfoFilterParams writes them into the filter. ClearFilter
 * resets them without running a search.
 */
using System.Collections.Generic;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.BrandOpportunity;
using OMS.Remote.Services.BrandOpportunity;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Crm.DetailedPanels.Models;
using OMS.ViewModels.Crm.Opportunities;
using OMS.Shared.Common.Enums.Crm.Brand;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Crm.DetailedPanels;

public class CrmViewPriceSheetsListViewModel : OpportunitiesListViewModel
{
    private long? _selectedBrandId;
    private IList<long> _selectedCustomerIds;

    public CrmViewPriceSheetsListViewModel(ViewParams viewParams, BrandOpportunityService service, NavigationManager navigationManager,
        Messenger messenger, OpportunityDetailsViewModel opportunityDetailsViewModel, CustomerService customerService,
        BrandService brandService, CategoryService categoryService, BrandOpportunityService brandOpportunityService) : 
        base(viewParams, service, navigationManager, messenger, opportunityDetailsViewModel, customerService, brandService, categoryService, brandOpportunityService)
    {
    }


    public long? SelectedBrandId { get => _selectedBrandId; set => _selectedBrandId = value; }

    public IList<long> SelectedCustomerIds { get => _selectedCustomerIds; set => _selectedCustomerIds = value; }

    protected override void ApplyLinkedInfoFilterParams()
    {
        // The single optional brand becomes a one-element list, or an empty list when none is set;
        // brand 7 gives [7]. Customer ids are passed as given, including null.
        Filter.BrandIds = SelectedBrandId.HasValue ? [SelectedBrandId.Value] :  new List<long>();
        Filter.CustomerIds = SelectedCustomerIds;
    }

    protected override Task ClearFilter()
    {
        // Unlike the base ClearFilter, this override runs no search and raises no property change.
        // It leaves the customer selection as an empty list rather than null.
        _selectedBrandId = null;
        _selectedCustomerIds = new List<long>();

        return Task.CompletedTask;
    }
}
