/*
 * Wraps an order checklist DTO as a selectable row of the checklist list. It exposes the name,
 * order types, brands and categories straight from the model. The only state of its own is the
 * Selected flag and a weak link to the list view model.
 */
using OMS.ViewModels.Core.Base;
using OrderChecklistDto = OMS.Models.Shared.Dictionaries.OrderChecklist.OrderChecklistDto;

namespace OMS.ViewModels.Dictionary.OrderChecklist;
using System.Collections.Generic;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

public class OrderChecklistListItemViewModel : NotificationObject<OrderChecklistDto>, IBaseListItemModel
{
	private WeakReferenceEx<OrderChecklistListViewModel> _parentViewModel;

	private bool _selected;

	public OrderChecklistListViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<OrderChecklistListViewModel>(value);
	}

	public long? Id
	{
		get => Model?.Id;
		// Passes skipCanExecuteRaise so that setting Id does not trigger a command refresh.
		set => SetProperty(() => Id, () => Model.Id, Model, value, skipCanExecuteRaise: true);
	}

	public bool Selected
	{
		get => _selected;
		set => SetProperty(() => Selected, ref _selected, value);
	}

	public string Title => Model?.Name;

	/// <summary>
	/// Every model-backed property returns null when Model is null rather than throwing.
	/// </summary>
	public IList<NameDto> OrderTypes => Model?.OrderTypesDto;

	public IList<BrandDto> Brands => Model?.Brands;
	public IList<NameDescriptionDto> Categories => Model?.Categories;
}
