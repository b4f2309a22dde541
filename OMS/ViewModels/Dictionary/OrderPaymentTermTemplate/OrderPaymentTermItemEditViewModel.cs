/*
 * Edits one payment-term row. The name is required and at most 255 characters long. The percent is
 * required, at most 100, and must bring the parent's rows to a total of 100. The term amount is
 * required, and a deposit flag is kept. Each effective property change asks the parent editor to
 * re-check its commands, so its Save state follows row edits. InitClones keeps a copy of the row
 * as loaded, and IsValid is what the parent's CanSave checks for each row.
 */
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.ViewModels.Core.Navigation;
using System.Linq.Expressions;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.OrderPaymentTermTemplate;

public class OrderPaymentTermItemEditViewModel : EditViewModel<OrderPaymentTermItemModel>
{
	#region fields

	private readonly IDiscountManager _discountManager;
	/// <summary>
	/// Held weakly; ParentViewModel returns null until it is set or after the editor is collected.
	/// </summary>
	private WeakReferenceEx<OrderPaymentTermEditViewModel> _parentViewModel;

	#endregion fields

	#region constructors

	public OrderPaymentTermItemEditViewModel(IValidationManager validationManager, ViewParams viewParams,
		NavigationManager navigationManager, Messenger messenger, IDiscountManager discountManager)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_discountManager = discountManager;
	}

	#endregion constructors

	#region properties

	public OrderPaymentTermEditViewModel ParentViewModel
	{
		get { return _parentViewModel?.Target; }
		set { _parentViewModel = new WeakReferenceEx<OrderPaymentTermEditViewModel>(value); }
	}

	[RequiredRule(Order = 0)]
	[StringLengthRule(255, null, Order = 1)]
	public string Name { get => Model.Name; set => SetProperty(() => Name, () => Model.Name, Model, value); }

	/// <summary>
	/// The ActionRule judges the whole parent's sum, not this row alone: rows of 30 and 70 pass,
	/// while 30 and 60 fail on each row that is validated.
	/// </summary>
	[RequiredRule(Order = 0)]
	[NumericMaxValueRule(MaxValue = 100, Order = 1)]
	[ActionRule(Order = 2, Action = nameof(ValidatePercentSum), ErrorMessage = "Percent total should equal 100%")]
	public decimal? PercentAmount { get => Model.PercentAmount; set => SetProperty(() => PercentAmount, () => Model.PercentAmount, Model, value); }

	[RequiredRule(Order = 0)]
	public decimal? TermAmount { get => Model.TermAmount; set => SetProperty(() => TermAmount, () => Model.TermAmount, Model, value); }

	/// <summary>
	/// Writes the model directly, with no notification, validation or parent refresh, so marking
	/// the first row as deposit does not re-run any checks.
	/// </summary>
	public bool IsDeposit { get => Model.IsDeposit; set => Model.IsDeposit = value; }

	#endregion properties

	#region public methods

	/// <summary>
	/// Unhandled errors are checked first; with none, the row is valid when HasErrors is false.
	/// </summary>
	public bool IsValid()
	{
		if (HasUnhandledErrors)
		{
			return false;
		}

		return !HasErrors;
	}

	/// <summary>
	/// Keeps a copy of the row as it came from the server (OriginalModel), before it is edited.
	/// </summary>
	public void InitClones()
	{
		OriginalModel = Model == null
			? null
			: new OrderPaymentTermItemModel
			{
				Id = Model.Id,
				Name = Model.Name,
				IsDeposit = Model.IsDeposit,
				PercentAmount = Model.PercentAmount,
				TermAmount = Model.TermAmount
			};
	}

	/// <summary>
	/// The row as it came from the server (InitClones); null for a row added on the screen.
	/// </summary>
	public OrderPaymentTermItemModel OriginalModel { get; private set; }

	#endregion public methods

	#region private methods

	protected override bool SetProperty(Expression<Func<object>> firstExpression,
		Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false,
		bool skipCanExecuteRaise = false)
	{
		// The parent re-checks its commands only when the value really changed and the caller did
		// not ask to skip that step, e.g. so that Save becomes enabled once the percents reach
		// 100.
		var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise,
			skipCanExecuteRaise);
		if (result && !skipCanExecuteRaise)
		{
			ParentViewModel?.RaiseCanExecuteChanged();
		}

		return result;
	}

	private bool ValidatePercentSum()
	{
		return ParentViewModel.SumTermsPercentIsValid;
	}

	#endregion private methods
}
