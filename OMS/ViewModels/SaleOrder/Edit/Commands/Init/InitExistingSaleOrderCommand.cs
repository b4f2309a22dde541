/*
 * Loads a saved sale order into its view model for editing and builds the editable lists around
 * it. Unless an initial model was supplied, the order is fetched again by its id. Item rows are
 * then built by a separate command, and expense rows are built here and padded with empty rows.
 * After the model-loaded hook runs, contact cards with emails are fetched for the order's customer
 * and the payment panel is pointed at that customer.
 */
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.SaleOrders;
using OMS.Managers.Core;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using System.Collections.ObjectModel;
using OMS.ViewModels.SaleOrder.Edit.Commands.Models;

namespace OMS.ViewModels.SaleOrder.Edit.Commands.Init;

/// <summary>
/// Prepares an already saved order for editing: loads it by its id (unless a model was handed in),
/// then item rows, expense rows, contact emails and the payment panel owner. Returns false on any exception instead of throwing.
/// </summary>
public class InitExistingSaleOrderCommand(
    SaleOrderService saleOrderService,
    CustomerService customerService,
    InitSaleOrderItemsCommand initSaleOrderItemsCommand,
    AddressManager addressManager,
    CompanySettingsProvider companySettingsProvider)
    : AsyncCommandBase<SaleOrderViewModel, bool>
{
	private readonly SaleOrderService _saleOrderService = saleOrderService;
    private readonly CustomerService _customerService = customerService;
    private readonly InitSaleOrderItemsCommand _initSaleOrderItemsCommand = initSaleOrderItemsCommand;
    private readonly AddressManager _addressManager = addressManager;
    private readonly CompanySettingsProvider _companySettingsProvider = companySettingsProvider;

    protected override async Task<bool> ExecuteInternalAsync(SaleOrderViewModel vm)
    {
        try
        {
	        // A missing id makes Value throw InvalidOperationException, which the catch below
	        // turns into a false result.
	        if (vm.InitOrderModel == null)
		        vm.Model = await _saleOrderService.Get(vm.Model.Id!.Value);

	        await _initSaleOrderItemsCommand.ExecuteAsync(new InitSaleOrderItemsCommandModel
	        {
		        SaleOrder = vm,
		        SaleOrderItems = vm.Model.OrderItems
	        });
            // Expense rows are appended to whatever Expenses already holds, and both item and
            // expense rows are in place before OnModelLoaded runs.
            vm.Expenses.AddRange(await GetExpenses(vm, vm.Model.Expenses));
            vm.OnModelLoaded();

            await LoadContactCards(vm);
            InitCustomer(vm);
            return true;
        }
        catch (Exception)
        {
            // ignored
        }

        return false;
    }

    private async Task LoadContactCards(SaleOrderViewModel vm)
    {
        // An order without a customer passes id 0 to the contact card search.
        var contactCards = await GetCustomerContactCards(vm.Model.Customer?.Id ?? 0, vm.Model.CustomerAdditionalEmail);
        // The returned collection is copied into a new ObservableCollection, which replaces the
        // previous ContactCards list rather than adding to it.
        vm.ContactCards = new ObservableCollection<CustomerContactCardShortModel>(contactCards);
    }

    public async Task<IList<SaleOrderItemExpenseItemViewModel>> GetExpenses(SaleOrderViewModel saleOrder, IList<SaleOrderItemModel> saleOrderItems)
    {
	    // An order without an id gets an empty list, without any of the padding rows added below.
	    if (saleOrder.Model.Id == null)
		    return new List<SaleOrderItemExpenseItemViewModel>();

        var companySettings = await _companySettingsProvider.Get();
        saleOrder.SupportUnitOfMeasure = companySettings.IsSystemUsesUom;
        // The unit-of-measure flag is set and announced to bindings before any expense row is
        // built.
        saleOrder.RaisePropertyChanged(() => saleOrder.SupportUnitOfMeasure);

        var expenses = new List<SaleOrderItemExpenseItemViewModel>();
        foreach (var expenseModel in saleOrder.Model.Expenses)
        {
            // Expenses that share an InternalUniqueId collapse to the first one seen, and later
            // duplicates get no row.
            if (expenses.Count(x => x.Model.InternalUniqueId == expenseModel.InternalUniqueId) > 0)
                continue;

            // Each row is a new instance from the container that is attached to the order and
            // initialized before its model is set.
            var expenseViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemExpenseItemViewModel>();
            expenseViewModel.ParentViewModel = saleOrder;
            await expenseViewModel.Initialize();

            expenseViewModel.IsEmptyItem = false;
            expenseViewModel.Model = expenseModel;
            // OriginalQty is taken from Ordered only after Model is assigned.
            expenseViewModel.OriginalQty = expenseViewModel.Ordered;
            expenseViewModel.UpdateCanChangeActualCost();
            expenseViewModel.UpdateLandedCostIsFullyApplied();
            expenseViewModel.UpdateAvailableQty(false);
            
            expenses.Add(expenseViewModel);
        }

        // Rows are padded up to 35, and then one more empty row is always appended. For example, 3
        // distinct expenses get 32 padding rows plus 1, for 36 in total, while 40 expenses get no
        // padding plus 1, for 41.
        for (var i = expenses.Count; i < 35; i++)
        {
            expenses.Add(saleOrder.AddNewEmptyItem(false));
        }

        expenses.Add(saleOrder.AddNewEmptyItem(false));
        return expenses;
    }

    private void InitCustomer(SaleOrderViewModel vm)
    {
        if (vm.Model.Customer == null)
            return;

        // When the order has no customer, this is not reached and the payment panel keeps its
        // previous values.
        vm.PaymentPanel.UserType = UserType.Customer;
        vm.PaymentPanel.OwnerName = vm.Model.Customer.DisplayName;
    }

    public async Task<ObservableRangeCollection<CustomerContactCardShortModel>> GetCustomerContactCards(long customerId, string additionalEmail)
    {
        var contactCards = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
        {
            CustomerId = customerId,
            Name = string.Empty,
            SaleOrder = true
        });

        var customerContactCardShortModels = new ObservableRangeCollection<CustomerContactCardShortModel>();

        // Group cards and cards without an email are dropped.
        foreach (var item in contactCards.Where(x => !x.IsGroup && !string.IsNullOrWhiteSpace(x.Email)))
        {
            var key = item.ToString();
            
            // ToString() is the dedupe key. Blank keys are skipped, and only the first card with a
            // given key is kept, using a case-sensitive comparison.
            if (string.IsNullOrWhiteSpace(key) is false && customerContactCardShortModels.Any(x => x.ToString().Equals(key)) is false)
                customerContactCardShortModels.Add(item);
        }

        //Если в ContactCard с id SaleOrder.SaleOrder.CustomerContactId нет почты из Model.CustomerAdditionalEmail(SalesOrderEmail) добавляем ее на клиенте
        if (string.IsNullOrWhiteSpace(additionalEmail) is false && customerContactCardShortModels.Any(x => x.ToString().Equals(additionalEmail)) is false)
        {
            // The added card uses the email as its address, contact name and title, and puts it
            // under a group named Default.
            var customerContactCardShortModel = new CustomerContactCardShortModel
            {
                Email = additionalEmail,
                ContactName = additionalEmail,
                Title = additionalEmail,
                Group = new() { Name = "Default" }
            };

            customerContactCardShortModels.Add(customerContactCardShortModel);
        }

        return customerContactCardShortModels;
    }
}
