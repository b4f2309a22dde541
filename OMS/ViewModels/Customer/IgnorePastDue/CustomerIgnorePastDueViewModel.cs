/*
 * Runs a dialog that turns either the ignore-past-due flag or the ignore-company-deposit-terms
 * flag on or off for a customer, optionally across related accounts. InitViewParamsInternal reads
 * the request and the flag from ViewParams. When the flag is being turned on, InitializeInternal
 * loads the related accounts as row view models. The three scope properties behave as a radio
 * group over SetScope, which sets each row's selectable and selected state. Confirm requires a
 * reason, asks the user to confirm with the affected accounts listed, and closes the window with a
 * new SetCustomerIgnorePastDueModel. Cancel closes with a null result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Models.Shared.Customer.IgnorePastDue;
using OMS.Remote.Services.Customer;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.ViewModels.Customer.AccountLock;
using OMS.View.Core.Models;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.ViewModels.Customer.IgnorePastDue;

public class CustomerIgnorePastDueViewModel : EditViewModel<SetCustomerIgnorePastDueModel>
{
	private readonly AccountLockService _accountLockService;
	private readonly MessageDialog _messageDialog;
	private SetCustomerIgnorePastDueModel? _request;
	private CustomerFamilyFlag _flag;
	private string? _reason;
	private string? _validationMessage;
	private AccountLockScopeType _scopeType;
	private IList<AccountLockRelatedRowViewModel> _relatedAccounts = new List<AccountLockRelatedRowViewModel>();

	public DelegateCommand ConfirmCommand => GetCommand<DelegateCommand, BaseChildControl>(() => ConfirmCommand, Confirm);

	public DelegateCommand CancelCommand => GetCommand<DelegateCommand, BaseChildControl>(() => CancelCommand, delegate (BaseChildControl window)
	{
		Close(window, null);
	});

	/// <summary>
	/// The direction comes from the request's IgnorePastDue value; with no request this is false,
	/// which selects the turn-off texts.
	/// </summary>
	public bool TurningOn => _request?.IgnorePastDue ?? false;

	public string Title
	{
		get
		{
			// Chooses one of four titles by flag and direction; any flag other than
			// IgnoreCompanyDepositTerms uses the past-due texts.
			if (_flag == CustomerFamilyFlag.IgnoreCompanyDepositTerms)
			{
				if (!TurningOn)
				{
					return Resources.Dictionary.t_turnOffIgnoreDepositTerms;
				}
				return Resources.Dictionary.t_turnOnIgnoreDepositTerms;
			}
			if (!TurningOn)
			{
				return Resources.Dictionary.t_turnOffIgnorePastDue;
			}
			return Resources.Dictionary.t_turnOnIgnorePastDue;
		}
	}

	public string ConfirmText
	{
		get
		{
			if (!TurningOn)
			{
				return Resources.Dictionary.l_turnOff;
			}
			return Resources.Dictionary.l_turnOn;
		}
	}

	public string? Reason { get => _reason; set => SetProperty(() => Reason, ref _reason, value); }

	public string? ValidationMessage
	{
		get => _validationMessage;
		set => SetProperty(() => ValidationMessage, ref _validationMessage, value);
	}

	public IList<AccountLockRelatedRowViewModel> RelatedAccounts { get => _relatedAccounts; set => SetProperty(() => RelatedAccounts, ref _relatedAccounts, value); }

	/// <summary>
	/// Requires more than one row, because a single row leaves nothing to choose besides that one
	/// account.
	/// </summary>
	public bool HasRelatedAccounts => RelatedAccounts.Count > 1;

	public bool ScopeCustomerOnly
	{
		get
		{
			return _scopeType == AccountLockScopeType.CustomerOnly;
		}
		set
		{
			// Assigning false is ignored, so the deselected radio button writing false cannot
			// clear the scope; only choosing a scope changes it.
			if (value)
			{
				SetScope(AccountLockScopeType.CustomerOnly);
			}
		}
	}

	public bool ScopeSelectedRelated
	{
		get
		{
			return _scopeType == AccountLockScopeType.SelectedRelated;
		}
		set
		{
			if (value)
			{
				SetScope(AccountLockScopeType.SelectedRelated);
			}
		}
	}

	public bool ScopeAllRelated
	{
		get
		{
			return _scopeType == AccountLockScopeType.AllRelated;
		}
		set
		{
			if (value)
			{
				SetScope(AccountLockScopeType.AllRelated);
			}
		}
	}

	public CustomerIgnorePastDueViewModel(AccountLockService accountLockService, MessageDialog messageDialog, IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_accountLockService = accountLockService;
		_messageDialog = messageDialog;
	}

	protected override void InitViewParamsInternal()
	{
		_request = ViewParams.Get<SetCustomerIgnorePastDueModel>("InputParameter");
		// Falls back to IgnorePastDue when no ViewMode was passed.
		_flag = ((ViewParams.HasValue<CustomerFamilyFlag>("ViewMode") ? ViewParams.Get<CustomerFamilyFlag>("ViewMode") : CustomerFamilyFlag.IgnorePastDue));
		// The scope always starts at CustomerOnly, even before any rows exist.
		_scopeType = AccountLockScopeType.CustomerOnly;
	}

	protected override async Task<bool> InitializeInternal()
	{
		// Related accounts load only when turning the flag on. When turning it off the list stays
		// empty, and Confirm's message falls back to the customer id.
		if (TurningOn && _request != null)
		{
			IList<RelatedAccountDto> relatedAccounts = await _accountLockService.GetRelatedAccounts(_request.CustomerId);
			// A null service result is treated as an empty list; each row view model comes from
			// the dependency container and wraps one DTO.
			RelatedAccounts = new List<AccountLockRelatedRowViewModel>((relatedAccounts ?? new List<RelatedAccountDto>()).Select(delegate (RelatedAccountDto dto)
			{
				AccountLockRelatedRowViewModel result = DependencyLocatorBase.DependencyContainer.Resolve<AccountLockRelatedRowViewModel>();
				result.Model = dto;
				return result;
			}).ToList());
			// With at most one row, assigning true runs SetScope so the rows receive their
			// selection state. With more rows the false assignment does nothing, and the scope
			// stays at CustomerOnly.
			ScopeCustomerOnly = !HasRelatedAccounts;
		}
		return await base.InitializeInternal();
	}

	private void SetScope(AccountLockScopeType scopeType)
	{
		_scopeType = scopeType;
		foreach (AccountLockRelatedRowViewModel relatedAccount in RelatedAccounts)
		{
			// Rows can be toggled only in SelectedRelated, and the origin row never can.
			relatedAccount.IsSelectable = scopeType == AccountLockScopeType.SelectedRelated && !relatedAccount.IsOrigin;
			// The origin row is always selected. For example, with rows origin, A picked and B not
			// picked: AllRelated selects all three, SelectedRelated keeps origin and A, and
			// CustomerOnly keeps only the origin.
			relatedAccount.SetSelected(relatedAccount.IsOrigin || scopeType == AccountLockScopeType.AllRelated || (scopeType == AccountLockScopeType.SelectedRelated && relatedAccount.Selected));
		}
		// All three are raised because every scope getter reads the same _scopeType field.
		RaisePropertyChanged(() => ScopeCustomerOnly);
		RaisePropertyChanged(() => ScopeSelectedRelated);
		RaisePropertyChanged(() => ScopeAllRelated);
	}

	private void Confirm(BaseChildControl window)
	{
		// A blank reason keeps the window open and shows the message instead.
		if (string.IsNullOrWhiteSpace(Reason))
		{
			ValidationMessage = Resources.Dictionary.v_reasonIsRequired;
			return;
		}
		// CustomerOnly takes the origin rows; the other scopes take the rows marked Selected.
		List<AccountLockRelatedRowViewModel> affectedAccounts = ((_scopeType == AccountLockScopeType.CustomerOnly) ? RelatedAccounts.Where((AccountLockRelatedRowViewModel x) => x.IsOrigin).ToList() : RelatedAccounts.Where((AccountLockRelatedRowViewModel x) => x.Selected).ToList());
		// Two affected rows give their names on two lines. No rows give the raw customer id, which
		// requires _request to be set.
		string accountNames = ((affectedAccounts.Count > 0) ? string.Join("\n", affectedAccounts.Select((AccountLockRelatedRowViewModel x) => x.NameWithCustomerName)) : _request.CustomerId.ToString());
		// The chosen template receives ConfirmText as slot 0 and the account list as slot 1.
		string template = ((_flag == CustomerFamilyFlag.IgnoreCompanyDepositTerms) ? Resources.Dictionary.m_confirmIgnoreDepositTermsChange : Resources.Dictionary.m_confirmIgnorePastDueChange);
		if (_messageDialog.Show(string.Format(template, ConfirmText, accountNames), MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
		{
			// The reason is sent trimmed. Explicit customer ids are sent only for SelectedRelated;
			// the other scopes send an empty list and rely on ScopeType alone.
			Close(window, new SetCustomerIgnorePastDueModel
			{
				CustomerId = _request.CustomerId,
				IgnorePastDue = _request.IgnorePastDue,
				Reason = Reason.Trim(),
				ScopeType = _scopeType,
				SelectedCustomerIds = ((_scopeType != AccountLockScopeType.SelectedRelated) ? new List<long>() : affectedAccounts.Select((AccountLockRelatedRowViewModel x) => x.CustomerId).ToList())
			});
		}
	}

	private void Close(BaseChildControl window, SetCustomerIgnorePastDueModel? result)
	{
		// A null result marks a cancel to whoever opened the window.
		NavigationManager.CloseWindow(window, new CloseParameter
		{
			Result = result
		});
	}
}
