using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.CustomerCredit.Edit.Managers;

/// <summary>
/// Prepares a customer credit view model: picks the default header panel, wires the transactions
/// panel and loads line custom fields.
/// </summary>
public class CustomerCreditInitManager(
    LoggerFactory logger,
    CompanySettingsProvider companySettingsProvider,
    Remote.Services.Orders.CustomerCredit.CustomerCreditService customerCreditService,
    BrandService brandService,
    CategoryService categoryService,
    WarehouseService warehouseService,
    OMS.Core.Managers.SyncEntityManager syncEntityManager,
    Remote.Services.Customer.CustomerService customerService,
    DynamicDictionaryService dynamicDictionaryService,
    SalesRepresentativeService salesRepresentativeService,
    CustomFieldService customFieldService)
    : BaseViewModelManager<CustomerCreditViewModel>
{
    /// <summary>
    /// True when either setting is on, so a mandatory sales rep always opens the extended header.
    /// </summary>
    public bool ResolveDefaultVisibleInfoPanel(CompanySettingsDto settings)
    {
        return settings.CustomerCreditSalesRepIsMandatory || settings.ExtendedHeaderViewOnSalesOrderByDefault;
    }

    /// <summary>
    /// Async void because it handles an event; an exception thrown after the await is not returned
    /// to the raiser.
    /// </summary>
    private async void TransactionPanel_Initialized(object sender, System.EventArgs e)
    {
        if (sender is TransactionPanelViewModel transactionViewModel)
        {
            // Panels hosted by any other parent are left untouched.
            if (transactionViewModel.ParentViewModel is not CustomerCreditViewModel viewModel)
            {
                return;
            }

            // Parent and customer must be set before the first refresh, which reads them.
            transactionViewModel.ParentId = viewModel.Model.Id;
            transactionViewModel.Customer = viewModel.SelectedCustomer;
            await viewModel.TransactionPanel.RefreshDataAsync(initNew: true);
            // Set only after the refresh completes.
            transactionViewModel.OrderInfo.ItemName = viewModel.Model.Number;
        }
    }

    protected async Task LoadCustomDataAsync(CustomerCreditViewModel viewModel)
    {
        var customDataTask = customFieldService.LoadParentOrderItemCustomData(BusinessObjectType.CustomerCredit);

        viewModel.Model.CustomDataInfoModel = await customDataTask;
    }
}
