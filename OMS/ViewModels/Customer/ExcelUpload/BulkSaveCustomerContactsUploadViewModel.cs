/*
 * Sends the rows from a customer contacts spreadsheet to the customer service in one bulk create
 * call. The shared bulk-save upload base class supplies the rows, the action identifier and the
 * surrounding validation, navigation, messaging, bulk status and dialog services.
 */
using OMS.Models.Shared.Customer.CreateNewCustomer;
using OMS.Models.Shared.ExcelModels;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Customer.ExcelUpload;

public class BulkSaveCustomerContactsUploadViewModel : BulkSaveUploadViewModel<CustomerContactsExcelInfo>
{
	private readonly CustomerService _customerService;

	/// <summary>
	/// A composite format string with two slots; for example, formatting it with 3 and 10 gives
	/// "Bulk import customer contacts: 3 of 10".
	/// </summary>
	public override string ProgressMessageTemplate => "Bulk import customer contacts: {0} of {1}";

	public BulkSaveCustomerContactsUploadViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog, CustomerService customerService)
		: base(validationManager, viewParams, navigationManager, messenger, orderBulkActionStatusService, messageDialog)
	{
		_customerService = customerService;
	}

	protected override async Task<bool> SaveInternal()
	{
		// The request carries the base class's action identifier along with the rows, so the
		// server call uses the same identifier the base class holds.
		await _customerService.BulkCreateCustomerContacts(new BulkCreateCustomerContactsProgressBarModel
		{
			Items = InputModel,
			ActionIdentifier = ActionIdentifier
		});
		// A call that fails throws out of the awaited task instead of returning false, so success
		// is reported whenever the call completes.
		return true;
	}
}
