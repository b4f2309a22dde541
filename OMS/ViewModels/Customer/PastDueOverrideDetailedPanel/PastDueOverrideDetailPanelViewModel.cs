/*
 * Panel for adding a temporary past-due override, a number of days plus a reason, to a customer,
 * next to the customer's earlier overrides. InitData receives the customer id, resets the model
 * and loads the override history. AmountOfDays and Reason read from and write to Model directly.
 * Save sends Model and the id to the customer service. The ClosePanel override clears the fields
 * and history before closing.
 */
using OMS.Domain.Models.Customer;
using OMS.Remote.Services.Customer;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Customer.PastDueOverrideDetailedPanel;

public class PastDueOverrideDetailPanelViewModel : DetailedPanelViewModel<CustomerTemporaryPastDueOverrideHistoryModel>
{
	private readonly CustomerService _customerService;
	private ObservableRangeCollection<CustomerTemporaryPastDueOverrideHistoryModel> _historyList;
	private long? _customerId;

	public PastDueOverrideDetailPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CustomerService customerService)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_customerService = customerService;
	}

	[RequiredRule(Order = 0)]
	public int? AmountOfDays { get => base.Model?.AmountOfDays; set => SetProperty(() => AmountOfDays, () => Model.AmountOfDays, Model, value); }

	[RequiredRule(Order = 0)]
	public string Reason { get => base.Model?.Reason; set => SetProperty(() => Reason, () => Model.Reason, Model, value); }

	public ObservableRangeCollection<CustomerTemporaryPastDueOverrideHistoryModel> HistoryList { get => _historyList; set => SetProperty(() => HistoryList, ref _historyList, value); }

	protected override void ClearDataInternal()
	{
		// Clears both required fields, then validates and raises changes so the view shows them
		// blank along with their required errors.
		AmountOfDays = null;
		Reason = null;
		HistoryList = new ObservableRangeCollection<CustomerTemporaryPastDueOverrideHistoryModel>();
		Validate();
		RaisePropertiesChanged();
	}

	protected override void ClosePanel()
	{
		ClearDataInternal();
		base.ClosePanel();
	}

	protected override async Task InitData(object param)
	{
		InitModel();
		// The argument must be a boxed long or null; null skips the history load.
		_customerId = (long?)param;
		if (_customerId.HasValue)
		{
			IList<CustomerTemporaryPastDueOverrideHistoryModel> customerTemporaryPastDueOverrideHistories = await _customerService.GetTemporaryPastDueOverrideHistory(_customerId.Value);
			HistoryList = new ObservableRangeCollection<CustomerTemporaryPastDueOverrideHistoryModel>(customerTemporaryPastDueOverrideHistories);
		}
		Validate();
		RaisePropertiesChanged();
	}

	protected override Task<bool> InitializeInternal()
	{
		RaiseCanExecuteChanged();
		return base.InitializeInternal();
	}

	protected override async Task Save()
	{
		// Requires the panel to have been opened with a customer id, because reading Value throws
		// otherwise. Closing through the base method skips the override's clearing.
		await _customerService.AddTemporaryPastDueOverride(base.Model, _customerId.Value);
		base.ClosePanel();
	}
}
