/*
 * Wraps one journal entry item of a customer credit for editing, exposes its account and amount
 * with paired validation, and after each property change asks the owning credit view model to
 * re-check whether its commands can run.
 */
using OMS.Models.Shared.JournalEntry;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using System.Linq.Expressions;
using OMS.Models.Shared.ChartOfAccount;

namespace OMS.ViewModels.CustomerCredit.Edit;

public class CustomerCreditJournalEntryItemViewModel : EditViewModel<JournalEntryItemDto>
{
	/// <summary>
	/// Held weakly so an item does not keep its parent alive; ParentViewModel returns null once the
	/// parent is collected.
	/// </summary>
	private WeakReferenceEx<CustomerCreditViewModel> _parentViewModel;

	public CustomerCreditViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<CustomerCreditViewModel>(value);
	}

	/// <summary>
	/// Account and amount require each other: a line with neither passes, while an amount of 50
	/// with no account fails the account rule.
	/// </summary>
	public bool IsEnableValidationChartOfAccount => Amount.HasValue;
	[RequiredRule(IsEnableValidationProperty = nameof(IsEnableValidationChartOfAccount))]
	public ChartOfAccountShortInfoDto ChartOfAccount => Model.ChartOfAccount;

	public bool IsEnableValidationAmount => ChartOfAccount is not null;
	[RequiredRule(IsEnableValidationProperty = nameof(IsEnableValidationAmount))]
	public decimal? Amount => Model.Amount;

	public CustomerCreditJournalEntryItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		InitValidationManager(false);
		ValidationManager.Enabled = DefaultValidationMode;
	}

	protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value,
		bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
	{
		var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
		// Runs after the base set so the parent sees the new value, and is skipped when no parent
		// is reachable.
		ParentViewModel?.RaiseCanExecuteChanged();
		return result;
	}
}
