/*
 * Represents one checklist item that a user ticks off. Validation on Checked fails when the item
 * is required but not ticked. Changing Checked asks the parent view model, held only weakly, to
 * refresh its command states.
 */
using OMS.ViewModels.Core.Base;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OrderChecklistItemDto = OMS.Models.Shared.Dictionaries.OrderChecklist.OrderChecklistItemDto;

namespace OMS.ViewModels.Dictionary.OrderChecklist;
public class OrderChecklistItemViewModel : EditViewModel<OrderChecklistItemDto>
{
	/// <summary>
	/// A weak reference, so the row does not keep its parent alive; the getter returns null once
	/// the parent is collected.
	/// </summary>
	private WeakReferenceEx<OrderChecklistViewModel> _parentViewModel;

	public OrderChecklistItemViewModel
	(IValidationManager validationManager,
		MireDex.Client.Utils.ViewParams viewParams,
		NavigationManager navigationManager,
		Messenger messenger)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
	}

	public OrderChecklistViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<OrderChecklistViewModel>(value);
	}

	/// <summary>
	/// Fails only for a required item that is not ticked; for example, Required true and Checked
	/// false gives Valid false.
	/// </summary>
	[ActionRule(Action = nameof(ValidateRequired), Order = 0, ErrorMessageCode = "Required", 
		ValidateNullValue = false)]
	public bool Checked { get => Model.Checked; set { SetProperty(() => Checked, () => Model.Checked, Model, value); ParentViewModel?.RaiseCanExecuteChanged(); } }

	public bool Required { get => Model.Required; set => SetProperty(() => Required, () => Model.Required, Model, value); }
	
	public string Value => Model?.Value;

	public string Note => Model.Note;

	public bool Valid => !Required || Checked;

	private bool ValidateRequired()
	{
		return Valid;
	}
}
