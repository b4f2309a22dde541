/*
 * Helpers for customer screens. To open the customer list, it first stores a phone, name or email
 * value in the shared ViewParams under a separate key for each and then navigates. It also shows
 * form validation errors in a dialog and asks the customer service whether a phone number or email
 * is unique.
 */
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Customer.Managers;

public class CustomerManager
{
	private readonly CustomerService _customerService;
	private readonly NavigationExplorer _navigationExplorer;
	private readonly ViewParams _viewParams;
	private readonly MessageDialog _messageDialog;

	public CustomerManager(CustomerService customerService, NavigationExplorer navigationExplorer, ViewParams viewParams, MessageDialog messageDialog)
	{
		_customerService = customerService;
		_navigationExplorer = navigationExplorer;
		_viewParams = viewParams;
		_messageDialog = messageDialog;
	}

	public void OpenCustomerListByPhone(string phone)
	{
		// The value must be in ViewParams before ShowCustomerList runs, so it is already there
		// when the list opens.
		_viewParams["OpenCustomerLisPhone"] = phone;
		_navigationExplorer.ShowCustomerList();
	}

	/// <summary>
	/// Opens the customer list searched by the given name.
	/// </summary>
	public void OpenCustomerListByName(string name)
	{
		_viewParams["OpenCustomerListName"] = name;
		_navigationExplorer.ShowCustomerList();
	}

	/// <summary>
	/// Shows the user every problem of a form validation, one per line.
	/// </summary>
	public Task ValidationForm(FormValidationResultDto validation)
	{
		// A null result or a null Errors list gives null here. Blank messages are dropped, so an
		// error with an empty message adds no empty line.
		var messages = validation?.Errors?
			.Select(x => x.Message)
			.Where(x => !string.IsNullOrWhiteSpace(x))
			.ToList();

		// Shows no dialog when nothing readable is left.
		if (messages == null || messages.Count == 0)
		{
			return Task.CompletedTask;
		}

		return _messageDialog.ShowErrorMessage(string.Join(Environment.NewLine, messages));
	}

	public void OpenCustomerListByEmail(string email)
	{
		_viewParams["Email"] = email;
		_navigationExplorer.ShowCustomerList();
	}

	public async Task<bool> CheckPhoneNumberUnique(string phone, long? id = null)
	{
		// An empty phone counts as unique without a service call.
		if (string.IsNullOrEmpty(phone))
		{
			return true;
		}
		return await _customerService.PhoneNumberUnique(phone, id);
	}

	public async Task<bool> CheckEmailUnique(string email, long? id = null)
	{
		if (string.IsNullOrEmpty(email))
		{
			// An empty email is reported as unique with no service call; otherwise the service
			// decides, with the optional id passed along.
			return true;
		}
		return await _customerService.EmailUnique(email, id);
	}
}
