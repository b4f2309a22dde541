using OMS.Navigation;
using OMS.Remote.Services.Customer;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Customer.Managers;

public class CustomerManager
{
	private readonly CustomerService _customerService;
	private readonly NavigationExplorer _navigationExplorer;
	private readonly ViewParams _viewParams;

	public CustomerManager(CustomerService customerService, NavigationExplorer navigationExplorer, ViewParams viewParams)
	{
		_customerService = customerService;
		_navigationExplorer = navigationExplorer;
		_viewParams = viewParams;
	}

	public void OpenCustomerListByPhone(string phone)
	{
		// The key is spelled "OpenCustomerLisPhone" exactly as written, and the customer list must
		// read this same key.
		_viewParams["OpenCustomerLisPhone"] = phone;
		_navigationExplorer.ShowCustomerList();
	}

	public void OpenCustomerListByEmail(string email)
	{
		_viewParams["Email"] = email;
		_navigationExplorer.ShowCustomerList();
	}

	public async Task<bool> CheckPhoneNumberUnique(string phone, long? id)
	{
		// A null or empty phone counts as unique, so an optional field passes without a server
		// call.
		if (string.IsNullOrEmpty(phone))
		{
			return true;
		}
		return await _customerService.PhoneNumberUnique(phone, id);
	}

	public async Task<bool> CheckEmailUnique(string email, long? id)
	{
		// As with phone, a null or empty e-mail is reported unique without asking the service.
		if (string.IsNullOrEmpty(email))
		{
			return true;
		}
		return await _customerService.EmailUnique(email, id);
	}
}
