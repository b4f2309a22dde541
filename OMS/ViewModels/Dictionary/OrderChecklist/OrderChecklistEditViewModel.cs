/*
 * Creates or edits an order checklist. InitializeInternal loads brands and categories, and uses
 * the Id read from the view parameters by InitViewParamsInternal to either load a stored checklist
 * or start a new one. Items are shown as row view models, padded with empty placeholder rows up to
 * 35. The public Check methods recompute the select-all flag, rerun each row's value uniqueness
 * check and keep a blank row at the end. Save sends only non-empty rows and the ticked order
 * types, and item deletion calls the service only for rows that already have an Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.OrderChecklist.Models;
using static OMS.Resources.Dictionary;

namespace OMS.ViewModels.Dictionary.OrderChecklist;

public class OrderChecklistEditViewModel : EditViewModel<OrderChecklistDto>
{
	private readonly OrderChecklistService _orderChecklistService;
	private readonly MessageDialog _messageDialog;
	private readonly BrandService _brandService ;
	private readonly CategoryService _categoryService ;

	/// <summary>
	/// Set only when the view parameters carry an Id; null means a new checklist is being created.
	/// </summary>
	private long? _id;

	/// <summary>
	/// Cached result of CheckSelection, exposed read-only through SelectAll.
	/// </summary>
	private bool _selectAll;

	// The service has no uniqueness call, so the name counts as unique.
	private bool _isNameUnique = true;

	private OrderChecklistEditItemViewModel _selectedItem;

	/// <summary>
	/// Holds both real rows and empty placeholder rows; the IsEmptyItem flag tells them apart
	/// everywhere they are filtered.
	/// </summary>
	private ObservableRangeCollection<OrderChecklistEditItemViewModel> _dictionaryItems;

	/// <summary>
	/// Built in InitializeInternal from a fixed set of three order types; the IsChecked flags are
	/// read back into the model on save.
	/// </summary>
	private List<OrderChecklistOrderTypeModel> _orderTypes;
	private List<BrandDto> _brands;
	private List<NameDescriptionDto> _categories;

	public OrderChecklistEditViewModel(
		IValidationManager validationManager,
		ViewParams viewParams,
		NavigationManager navigationManager,
		Messenger messenger,
		OrderChecklistService orderChecklistService,
		MessageDialog messageDialog, BrandService brandService, CategoryService categoryService)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_orderChecklistService = orderChecklistService;
		_messageDialog = messageDialog;
		_brandService = brandService;
		_categoryService = categoryService;
	}

	public AsyncDelegateCommand<BaseChildControl> DeleteCommand =>
		GetAsyncCommand(() => DeleteCommand, DeleteAsync, CanDelete);

	public SimpleAsyncDelegateCommand DeleteItemCommand => GetAsyncCommand(() => DeleteItemCommand, DeleteItemAsync, CanDeleteItem);

	public bool SelectAll => _selectAll;

	public bool IsNameUnique => _isNameUnique;

	[RequiredRule(Order = 0)]
	[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
	[StringLengthRule(50, Order = 2)]
	public string Name { get => Model.Name; set => SetProperty(() => Name, () => Model.Name, Model, value); }

	public List<BrandDto> Brands => _brands;
	public List<BrandDto> SelectedBrands => Model.Brands;
	
	public List<NameDescriptionDto> Categories => _categories;
	public List<NameDescriptionDto> SelectedCategories => Model.Categories;

	public OrderChecklistEditItemViewModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); } }

	public ObservableRangeCollection<OrderChecklistEditItemViewModel> Items => _dictionaryItems;

	public List<OrderChecklistOrderTypeModel> OrderTypes => _orderTypes;

	public void CheckSelection()
	{
		// All on an empty sequence returns true, so with only placeholder rows SelectAll becomes
		// true.
		_selectAll = Items.Where(x => !x.IsEmptyItem).All(x => x.Selected);

		RaisePropertyChanged(() => SelectAll);
	}

	public void CheckOtherItems()
	{
		foreach (var orderChecklistEditItemViewModel in Items)
		{
			orderChecklistEditItemViewModel.ValidateValueUnique();
		}
	}

	public void CheckAddEmptyItem()
	{
		// A null list or an empty list gives null, which is not false, so nothing is added; one
		// blank row is appended only when the last row is a real item.
		if (Items?.LastOrDefault()?.IsEmptyItem == false)
		{
			CreateEmptyItem(true);
		}
	}

	public OrderChecklistEditItemViewModel CreateEmptyItem(bool needAdd)
	{
		var newItem = DependencyLocatorBase.Resolve<OrderChecklistEditItemViewModel>();

		newItem.Model = new OrderChecklistItemDto();
		newItem.IsEmptyItem = true;
		// Initialize is started without being awaited, so it may still be running when the row is
		// returned.
		newItem.Initialize().Forget();

		newItem.ParentViewModel = this;

		if (needAdd)
		{
			Items.Add(newItem);
		}

		return newItem;
	}

	protected override void InitViewParamsInternal()
	{
		base.InitViewParamsInternal();

		if (ViewParams.HasValue<long?>("Id"))
		{
			_id = ViewParams.Get<long?>("Id");
		}
	}

	protected override async Task<bool> InitializeInternal()
	{
		// Either list stays null if its service call returns null.
		_brands = (await _brandService.GetAll())?.ToList();
		_categories = (await _categoryService.GetAllShort())?.ToList();

		if (_id.HasValue)
		{
			Model = await _orderChecklistService.Get(_id.Value);

			_dictionaryItems = Model!.Items.Select(CreateItem).ToObservableRangeCollection();

			// Pads the grid to 35 rows; for example, 12 stored items get 23 placeholders, while 40
			// stored items get none and no trailing blank row.
			if (Items.Count < 35)
			{
				for (var i = Items.Count; i < 35; i++)
				{
					var newItem = CreateEmptyItem(needAdd: false);
					Items.Add(newItem);
				}
			}
		}
		else
		{
			Model = new OrderChecklistDto { Brands = new(), Categories = new() };
			_dictionaryItems = new ObservableRangeCollection<OrderChecklistEditItemViewModel>();
			for (var i = 1; i <= 35; i++)
			{
				var orderChecklistEditItemViewModel = DependencyLocatorBase.Resolve<OrderChecklistEditItemViewModel>();
				orderChecklistEditItemViewModel.Model = new OrderChecklistItemDto();
				orderChecklistEditItemViewModel.IsEmptyItem = true;
				orderChecklistEditItemViewModel.Initialize().Forget();
				orderChecklistEditItemViewModel.ParentViewModel = this;
				_dictionaryItems.Add(orderChecklistEditItemViewModel);
			}
		}

		_orderTypes = new List<OrderChecklistOrderTypeModel>
		{
			new()
			{
				Name = OrderChecklistOrderTypeNames.Repair,
				Type = BusinessObjectType.Order
			},
			new()
			{
				Name = OrderChecklistOrderTypeNames.OpenBox,
				Type = BusinessObjectType.OpenBoxSale
			},
			new()
			{
				Name = OrderChecklistOrderTypeNames.UserBuyback,
				Type = BusinessObjectType.EcommerceUserBuyback
			}
		};

		// A stored checklist's order types are ticked; a new checklist starts with the order types
		// that are checked by default, which is none unless the model sets IsChecked.
		_orderTypes.ForEach(x => x.IsChecked = Model.OrderTypes?.Contains(x.Type) == true);
		if (!_id.HasValue)
		{
			// Writes the default ticks back into a new model so that it matches the checkboxes
			// before anything is edited.
			base.Model.OrderTypes = _orderTypes.Where(x => x.IsChecked).Select(x => x.Type).ToList();
		}

		foreach (var orderChecklistEditItemViewModel in Items)
		{
			orderChecklistEditItemViewModel.ValidateValueUnique();
		}

		// The base initialization runs last, after Model and the row list exist.
		return await base.InitializeInternal();
	}

	protected override bool CanSave(BaseChildControl window)
	{
		if (Items == null)
		{
			return false;
		}

		// Errors on placeholder rows are ignored, so blank rows never block saving.
		var itemsInvalid = Items.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);
		return base.CanSave(window) && !itemsInvalid;
	}

	protected override async Task<bool> Save(BaseChildControl window)
	{
		// The model's lists are rebuilt from the view state just before sending, so placeholders
		// are never sent.
		Model.Items = Items.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
		Model.OrderTypes = _orderTypes.Where(x => x.IsChecked).Select(x => x.Type).ToList();

		var result = await _orderChecklistService.Save(Model);
		if (result)
		{
			// The order checklist list reloads when it receives this message.
			Messenger.Send(EventMessageTypes.OrderChecklistChanged, Model);
			return true;
		}

		// A failed save shows an error message.
		_messageDialog.Show("Checklist could not be saved");

		return false;
	}

	private async Task<bool> DeleteAsync(BaseChildControl window)
	{
		// Anything other than Yes cancels the deletion without calling the service.
		if (_messageDialog.Show(m_youAreTryingToDeleteOrderChecklist, MessageType.Warning, 
				MessageBoxButton.YesNo) != MessageBoxResult.Yes)
		{
			return false;
		}
		// CanDelete keeps this command disabled until Model.Id has a value.
		var result = await _orderChecklistService.DeleteById(Model.Id!.Value);
		if (!result)
		{
			return false;
		}

		NavigationManager.CloseWindow(window);
		return true;
	}

	private bool CanDelete(BaseChildControl window)
	{
		return Model.Id.HasValue;
	}

	private async Task DeleteItemAsync()
	{
		if (_messageDialog.Show(m_areYouSureWantToDeleteOrderChecklistItem, MessageType.Warning, 
				MessageBoxButton.YesNo) != MessageBoxResult.Yes)
		{
			return;
		}
		// For example, with three rows selected, two stored with ids 5 and 9 and one new, the
		// service receives [5, 9]; on success all three rows are removed.
		var itemsForDelete = Items.Where(x => !x.IsEmptyItem && x.Selected).ToList();

		var ids = itemsForDelete.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();

		if (ids.Count > 0)
		{
			var result = await _orderChecklistService.DeleteOrderChecklistItems(ids);
			// On failure no rows are removed, including the unsaved ones.
			if (!result)
			{
				_messageDialog.Show("Some items is in use");
				return;
			}
		}

		Items.RemoveRange(itemsForDelete);

		// Refills the grid back to 35 rows after removal, in the same way as in
		// InitializeInternal.
		if (Items.Count < 35)
		{
			for (var i = Items.Count; i < 35; i++)
			{
				var newItem = DependencyLocatorBase.Resolve<OrderChecklistEditItemViewModel>();

				newItem.Model = new OrderChecklistItemDto();
				newItem.IsEmptyItem = true;
				newItem.Initialize().Forget();

				newItem.ParentViewModel = this;
				Items.Add(newItem);
			}
		}

		foreach (var orderChecklistEditItemViewModel in Items)
		{
			orderChecklistEditItemViewModel.ValidateValueUnique();
		}

		// Selection and the row set have changed, so command enablement is refreshed.
		RaiseCanExecuteChanged();
	}

	private bool CanDeleteItem()
	{
		if (Items == null)
		{
			return false;
		}

		// Both conditions must hold: at least one real row must be selected, and SelectedItem must
		// be non-null.
		return Items.Where(x => !x.IsEmptyItem).Any(x => x.Selected) && SelectedItem != null;
	}

	private OrderChecklistEditItemViewModel CreateItem(OrderChecklistItemDto x)
	{
		var itemVm = DependencyLocatorBase.Resolve<OrderChecklistEditItemViewModel>();

		itemVm.Model = x;
		itemVm.IsEmptyItem = false;
		itemVm.ParentViewModel = this;
		// Unlike CreateEmptyItem, the parent is assigned before Initialize starts.
		itemVm.Initialize().Forget();
		return itemVm;
	}
}
