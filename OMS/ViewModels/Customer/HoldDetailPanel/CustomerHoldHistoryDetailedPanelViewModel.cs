/*
 * Drives a side panel with two modes: it either shows a customer's account hold history, or
 * records a reason for putting the account on hold or taking it off. InitData reads a
 * HoldPanelParameter to choose the mode, the title and the target hold state, then loads the
 * history for the given customer. Save sends the customer id, IsOnHold and Reason to the customer
 * service. The ClosePanel override writes a HoldPanelParameter back into ViewParams under
 * "HoldParameter" before it clears the panel, while Save closes through the base method and skips
 * that write.
 */
using OMSAttributes = OMS.ViewModels.Core.Attributes;
using OMS.Domain.Models.Customer;
using OMS.Remote.Services.Customer;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Navigation;
using OMS.Resources;

namespace OMS.ViewModels.Customer.HoldDetailPanel;

public class CustomerHoldHistoryDetailedPanelViewModel : DetailedPanelViewModel<CustomerHoldHistoryModel>
{
	private readonly CustomerService _customerService;
	private readonly long _userId;
	private ObservableRangeCollection<CustomerHoldHistoryModel> _customerHoldHistoryList;
	private CustomerHoldHistoryModel _customerHoldOnReason;
	private string _title;
	private bool _isView = false;
	private bool _isOnHold;
	private string _reason;
	private long _customerId;

	public CustomerHoldHistoryDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
		NavigationManager navigationManager, Messenger messenger, CustomerService customerService)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_customerService = customerService;
	}

	public string Title { get => _title; set => SetProperty(() => Title, ref _title, value); }

	public bool IsView { get => _isView; set => SetProperty(() => IsView, ref _isView, value); }

	public bool IsOnHold { get => _isOnHold; set => SetProperty(() => IsOnHold, ref _isOnHold, value); }

	/// <summary>
	/// Saving also depends on CanSave, which blocks an empty reason even when the rule's own result
	/// would allow it.
	/// </summary>
	[OMSAttributes.RequiredRule(Order = 0)]
	public string Reason { get => _reason; set => SetProperty(() => Reason, ref _reason, value); }

	public ObservableRangeCollection<CustomerHoldHistoryModel> CustomerHoldHistoryList { get => _customerHoldHistoryList; set => SetProperty(() => CustomerHoldHistoryList, ref _customerHoldHistoryList, value); }

	public CustomerHoldHistoryModel CustomerHoldOnReason => _customerHoldOnReason;

	protected override void ClearDataInternal()
	{
		// Resets the reason and the model together, so a reopened panel starts empty.
		Reason = null;
		InitModel();
	}

	protected override void ClosePanel()
	{
		// This must be written before IsView is reset below, or the opener would always receive
		// view mode. NeedChangeValue is true exactly when the panel was opened in edit mode.
		ViewParams["HoldParameter"] = new HoldPanelParameter
		{
			IsView = IsView,
			NeedChangeValue = !IsView
		};
		ClearDataInternal();
		IsView = false;
		base.ClosePanel();
	}

	protected override async Task InitData(object param)
	{
		// A null argument leaves the title, mode and history from the previous opening in place.
		if (param == null)
		{
			return;
		}
		HoldPanelParameter holdPanelParameter = (HoldPanelParameter)param;
		IsView = holdPanelParameter?.IsView ?? false;
		if (IsView)
		{
			Title = Resources.Dictionary.t_accountHoldHistory;
		}
		else
		{
			// In edit mode StartValue must be set, and reading it throws when it is null. True
			// means the account is being put on hold; that value becomes IsOnHold and is sent on
			// save.
			Title = (holdPanelParameter.StartValue.Value ? Resources.Dictionary.t_putAccountOnHold : Resources.Dictionary.t_removeAccountHold);
			IsOnHold = holdPanelParameter.StartValue.Value;
		}
		if (holdPanelParameter.CustomerId.HasValue)
		{
			_customerId = holdPanelParameter.CustomerId.Value;
			IList<CustomerHoldHistoryModel> holdHistories = await _customerService.GetCustomerHoldHistories(_customerId);
			CustomerHoldHistoryList = new ObservableRangeCollection<CustomerHoldHistoryModel>(holdHistories);
		}
	}

	protected override Task<bool> InitializeInternal()
	{
		// Makes the save command check CanSave again as soon as the panel initialises.
		RaiseCanExecuteChanged();
		return base.InitializeInternal();
	}

	protected override bool CanSave()
	{
		// A whitespace-only reason passes this check, because only null and empty strings are
		// rejected.
		if (!string.IsNullOrEmpty(Reason))
		{
			return base.CanSave();
		}
		return false;
	}

	protected override async Task Save()
	{
		await _customerService.SaveCustomerHoldOnReason(_customerId, IsOnHold, Reason);
		// Calls the base ClosePanel directly, so the override above does not write HoldParameter
		// and does not clear the reason after a save.
		base.ClosePanel();
	}
}
