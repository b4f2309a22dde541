/*
 * View model for the point-of-sale customer list, which starts in edit mode. Its commands let the
 * user quick-add a customer, open the selected customer for editing, or pick the selected customer
 * for the current sale. Before a window is shown, the needed values are written into the shared
 * ViewParams. Picking a customer sends its Id by message and then closes the hosting dialog.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Shared.Common.Enums.Customer;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.Customer;
using CustomerEditViewModel = OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.Remote.Services.Customer;
using OMS.Models.Shared.Customer;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public class PointOfSaleCustomerListViewModel : PointOfSaleCustomerListBaseViewModel
{
	public PointOfSaleCustomerListViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
		CustomerService customerService, NavigationExplorer navigationExplorer)
		: base(viewParams, navigationManager, messenger, customerService, navigationExplorer)
	{
		ViewMode = ViewMode.Edit;
	}

	public override DelegateCommand AddCustomerCommand
		=> GetCommand<DelegateCommand, BaseChildControl>(() => AddCustomerCommand, AddCustomer);

	public override DelegateCommand AddItemToOrderCommand
		=> GetCommand(() => AddItemToOrderCommand, OpenCustomerEdit, CanOpenCustomerEdit);

	public DelegateCommand SelectCustomerCommand =>
		GetCommand<DelegateCommand, BaseChildControl>(() => SelectCustomerCommand, SelectCustomer, CanSelectCustomer);

	private void AddCustomer(BaseChildControl dialog)
	{
		ViewParams["AddNewSearch"] = SearchQuery;
		ViewParams["InputParameter"] = true;
		ViewParams["OrderType"] = CompanyType.Customer;
		
		DialogResult newCustomerResult = NavigationExplorer.ShowQuickAddCustomerWindow();

		// A null result and a false result both leave the list as it is. Only a true result whose
		// customer has an Id triggers a refresh.
		if (!newCustomerResult.Result.HasValue)
			return;

		if (newCustomerResult.Result.Value)
		{
			CustomerShortDto? newCustomer = newCustomerResult.GetOutputResult<CustomerShortDto>();
			
			if (newCustomer?.Id == null)
				return;
			
			// The refresh task is discarded rather than awaited, so AddCustomer returns before the
			// list has reloaded.
			_ = RefreshData();
		}
	}

	private void OpenCustomerEdit()
	{
		if (SelectedModel == null) return;
		
		ViewParams["Id"] = SelectedModel?.Id;
		ViewParams["SelectedTab"] = CustomerEditViewModel.CustomerEditPosTabs.CustomerInfo;
		ViewParams["ViewMode"] = OMS.ViewModels.Core.Base.Enums.ViewMode.Edit;
		
		NavigationExplorer.ShowPOSCustomerEdit();
		
	}
	
	/// <summary>
	/// Matches the guard in OpenCustomerEdit, so the command stays disabled while nothing is
	/// selected.
	/// </summary>
	private bool CanOpenCustomerEdit() => SelectedModel != null;

	private void SelectCustomer(BaseChildControl dialog)
	{
		if (SelectedModel == null) return;

		// The message is sent before the dialog closes, while the selection is still available.
		Messenger.Send(EventMessageTypes.SELECT_CUSTOMER_FOR_SALE, SelectedModel.Id);
		NavigationManager.CloseWindow(dialog, new CloseParameter { IsCancel = false });
	}
	
	private bool CanSelectCustomer(BaseChildControl dialog) => SelectedModel != null;
}
