/*
 * Wraps one editable checklist row: a value that is required unless the row is the blank
 * placeholder, unique among the parent's filled rows, and at most 50 characters long. The row
 * holds its parent editor weakly. When the value is edited, the row turns from placeholder into
 * real, asks the parent for a new blank row, and re-checks uniqueness here and in the other rows.
 * Changes to selection tell the parent to re-check its commands.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;

namespace OMS.ViewModels.Dictionary.OrderChecklist;

public class OrderChecklistEditItemViewModel : ValidationViewModel, ISelectableItemViewModel
{
	#region fields

	/// <summary>
	/// Held weakly so a row does not keep its editor alive; ParentViewModel is null before it is
	/// set or once the editor is collected, which is why callers use ?.
	/// </summary>
	private WeakReferenceEx<OrderChecklistEditViewModel> _parentViewModel;
	private OrderChecklistItemDto _model;
	private bool _selected;
	private bool _isValueUnique;
	private bool _isEmptyItem;
	#endregion fields

	#region constructor

	public OrderChecklistEditItemViewModel(
		 IValidationManager validationManager,
		 NavigationManager navigationManager,
		 Messenger messenger,
		 ViewParams viewParams)
		: base(validationManager, navigationManager, messenger, viewParams)
	{
	}

	#endregion constructor

	#region properties

	public OrderChecklistItemDto Model
        {
            get => _model;
            set => SetProperty(() => Model, ref _model, value);
        }

	public OrderChecklistEditViewModel ParentViewModel
	{
		get { return _parentViewModel?.Target; }
		set { _parentViewModel = new WeakReferenceEx<OrderChecklistEditViewModel>(value); }
	}

	/// <summary>
	/// Set without change notification; only the ServerUniqueRule on Value reads it, so it must be
	/// assigned before Validate(() =&gt; Value) runs, as ValidateValueUnique does.
	/// </summary>
	public bool IsValueUnique
	{ get => _isValueUnique; set => _isValueUnique = value; }
	
	/// <summary>
	/// While true, the RequiredRule on Value is switched off, so the trailing blank row raises no
	/// "required" error.
	/// </summary>
	public bool IsEmptyItem
	{ get => _isEmptyItem; set => SetProperty(() => IsEmptyItem, ref _isEmptyItem, value); }
	
	public bool Selected
	{ get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }

	[RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
	[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsValueUnique), ErrorMessage = "Value is not unique.")]
	[StringLengthRule(50, null, Order = 2)]
	public string Value
	{
		get => Model?.Value;
		set
		{
			// A typed value makes the row a real item and keeps a blank row after the last one.
			SetProperty(() => Value, () => Model.Value, Model, value);
			IsEmptyItem = false;
			ParentViewModel?.CheckAddEmptyItem();
			// This row's value is checked against the others, and theirs against it.
			ValidateValueUnique();
			ParentViewModel?.CheckOtherItems();
			ParentViewModel?.RaiseCanExecuteChanged();
		}
	}
	public bool Required => Model?.Required ?? false;

	#endregion properties

	#region public methods

	/// <summary>
	/// Only the field and its notification; the parent is notified by the Selected setter, not
	/// here, and the interface setter below also bypasses it.
	/// </summary>
	public void SetSelection(bool isSelected)
	{
		_selected = isSelected;
		RaisePropertyChanged(() => Selected);
	}

	bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
	protected async override Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();

		// Starts as unique so the first validation shows no error before the count below is taken.
		IsValueUnique = true;
		ValidateValueUnique();

		return true;
	}

	/// <summary>
	/// With an empty value the row counts as unique; with no parent the flag keeps its previous
	/// value. Matches are counted with case-sensitive string equality over the parent's non-empty
	/// rows, so the row's own match is allowed: rows "A", "B", "A" give a count of 2 for either
	/// "A", and both become not unique.
	/// </summary>
	public void ValidateValueUnique()
	{
		if (string.IsNullOrEmpty(Value))
		{
			IsValueUnique = true;
		}
		else if (ParentViewModel != null)
		{
			var items = ParentViewModel.Items.Where(x => !x.IsEmptyItem).Select(x => x.Model);
			IsValueUnique = items.Count(x => x.Value == Value) <= 1;
		}

		Validate(() => Value);
		RaiseCanExecuteChanged();
	}

	#endregion public methods
}
