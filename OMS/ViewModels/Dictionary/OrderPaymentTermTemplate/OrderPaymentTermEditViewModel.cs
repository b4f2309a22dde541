using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.Dictionary.OrderPaymentTermTemplate;

/// <summary>
/// Edits a payment-term template (IsEditTemplate, from "ViewMode") or an order's own terms passed
/// in as "InputModel"; in the second mode Save closes the window with the model as result.
/// </summary>
public class OrderPaymentTermEditViewModel : EditViewModel<OrderPaymentTermModel>
{
	#region fields

	private readonly NavigationExplorer _navigationExplorer;
	private readonly IDiscountManager _discountManager;
	private readonly OrderPaymentTermSettingsService _orderPaymentTermSettingsService;

	private ObservableCollection<OrderPaymentTermItemEditViewModel> _items = new();
	private ObservableRangeCollection<OrderPaymentTermModel> _orderTerms;
	private OrderPaymentTermModel _orderTerm;
	private bool _isNameUnique;

	#endregion fields

	#region Relay Commands

	public AsyncDelegateCommand<SearchFilterModel> SearchOrderTermsByNameCommand
	{
		get
		{
			return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() =>
				SearchOrderTermsByNameCommand, SearchOrderTermsByName);
		}
	}

	public DelegateCommand RemoveCommand
	{
		get { return GetCommand<DelegateCommand, BaseChildControl>(() => RemoveCommand, Remove, CanRemove); }
	}

	public DelegateCommand AddTermCommand
	{
		get { return GetCommand<DelegateCommand>(() => AddTermCommand, AddTerm); }
	}

	#endregion Relay Commands

	#region Properties

	public ObservableRangeCollection<OrderPaymentTermModel> OrderTerms
	{ get => _orderTerms; set => _orderTerms = value; }

	public bool IsEditTemplate { get; set; }

	public bool IsNameUnique
	{ get => _isNameUnique; set => _isNameUnique = value; }

	/// <summary>
	/// A picked template takes the order's total handed in "InputModel", so its rows' amounts are worked out on it.
	/// </summary>
	[RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEditTemplate))]
	public OrderPaymentTermModel OrderTerm
	{
		get => _orderTerm;
		set
		{
			if (value != null && InputModel != null)
				value.OrderTotal = InputModel.OrderTotal;
			if (SetProperty(() => OrderTerm, ref _orderTerm, value) && IsInitialized && !IsEditTemplate)
				LoadTermItems();
		}
	}

	[RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsEditTemplate))]
	[ServerUniqueRule(Order = 2, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
	public string Name
	{
		get => Model.Name;
		set
		{
			SetProperty(() => Name, () => Model.Name, Model, value);
			ValidateNameUnique();
		}
	}

	public ObservableCollection<OrderPaymentTermItemEditViewModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }

	protected OrderPaymentTermModel InputModel { get; set; }

	/// <summary>
	/// Unfilled percentages count as valid here so the sum error only appears once every row has a
	/// value; e.g. 30 + 70 = 100 passes, 33.3 × 3 = 99.9 rounds to 100 and also passes.
	/// </summary>
	public bool SumTermsPercentIsValid
	{
		get
		{
			if (Items != null && Items.Count != 0 && !Items.Any(x => x.PercentAmount == null))
			{
				// Rounding away from zero absorbs small decimal remainders before comparing with
				// 100.
				return Items.Sum(x => x.PercentAmount ?? 0m).RoundTotal(MidpointRounding.AwayFromZero) == 100;
			}
			else
			{
				return true;
			}
		}
	}

	#endregion

	#region constructors

	public OrderPaymentTermEditViewModel(IValidationManager validationManager, ViewParams viewParams,
		NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer,
		IDiscountManager discountManager, OrderPaymentTermSettingsService orderPaymentTermSettingsService)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_navigationExplorer = navigationExplorer;
		_discountManager = discountManager;
		_orderPaymentTermSettingsService = orderPaymentTermSettingsService;
	}

	#endregion constructor

	#region overrides

	protected override void InitViewParamsInternal()
	{
		InputModel = ViewParams.Get<OrderPaymentTermModel>("InputModel");
		ViewParams.RemoveParams("InputModel");
		Id = ViewParams.Get<long?>("Id");
		IsEditTemplate = ViewParams.Get<bool>("ViewMode");
	}

	/// <summary>
	/// Template mode loads by Id from the server; otherwise the caller's model is used as is.
	/// </summary>
	protected async override Task<bool> InitializeInternal()
	{
		if (IsEditTemplate)
			_ = await Search(Id, PreSearch);
		else if (InputModel != null)
			OrderTerm = InputModel;

		LoadTermItems();

		// Runs after loading because the check needs Name from the loaded model; it is async void,
		// so IsNameUnique may still be unset when the base initialization runs.
		ValidateNameUnique();

		return await base.InitializeInternal();
	}

	protected override void Cancel(BaseChildControl window)
	{
		_navigationExplorer.CloseWindow(window, new CloseParameter { IsCancel = true });
	}

	protected override bool CanSave(BaseChildControl window)
	{
		if (Items == null)
			return false;

		// Each row must be valid too, including the per-row percent-sum rule.
		return base.CanSave(window) && Items.All(x => x.IsValid());
	}

	protected async override Task<bool> Save(BaseChildControl window)
	{
		if (await ApplyChanges(PreSave) != null)
		{
			if (!IsEditTemplate)
			{
				// Only the order mode copies rows back into Model.Terms; in template mode
				// ApplyChanges alone persists.
				Model.Items = Items?.Select(x => x.Model).ToList();
				// The term goes back as the picked template's copy, as the sale order stamps it.
				Model.Name = OrderTerm?.Name;
				Model.CreatedFromTemplateId = OrderTerm?.CreatedFromTemplateId ?? OrderTerm?.Id;
				OrderTerm = Model;
				_navigationExplorer.CloseWindow(window, new CloseParameter { Result = Model });
				return true;
			}
			else
			{
				Messenger.Send(EventMessageTypes.RefreshOrderPaymentTermTemplate, Model);
				return true;
			}
		}

		return false;
	}

	#endregion overrides

	#region PrivateMethods

	private void AddTerm()
	{
		var item = DependencyLocatorBase.DependencyContainer.Resolve<OrderPaymentTermItemEditViewModel>();
		item.ParentViewModel = this;
		_ = item.Initialize();
		Items.Add(item);
		CheckDefaultDepositedItem();
		RaiseCanExecuteChanged();
	}

	/// <summary>
	/// Keeps the rule that one row is the deposit: when none is, the first row becomes it.
	/// </summary>
	private void CheckDefaultDepositedItem()
	{
		if (Items == null || Items.Count == 0)
			return;

		//if missng deposited item, make first one as deposited
		var item = Items.FirstOrDefault(x => x.IsDeposit);
		if (item != null)
		{
			return;
		}

		Items.First().IsDeposit = true;
	}

	/// <summary>
	/// async void: callers continue before the items are loaded, so Items can still be empty right
	/// after InitializeInternal.
	/// </summary>
	private async void LoadTermItems()
	{
		if (OrderTerm != null)
		{
			var terms = await _discountManager.GetDiscountTemplateItems(OrderTerm.BuildTermTemplateItems(), true);
			Items = new ObservableCollection<OrderPaymentTermItemEditViewModel>(terms.Select(x =>
			{
				var item = DependencyLocatorBase.DependencyContainer.Resolve<OrderPaymentTermItemEditViewModel>();
				item.ParentViewModel = this;
				item.Model = x;
				item.InitClones(); //save clones from server
				_ = item.Initialize();
				return item;
			}).ToList());

			// After loading, the first row is always marked deposit; a new template has no rows.
			if (Items.Count > 0)
				Items.First().IsDeposit = true;
		}

		if (IsEditTemplate)
		{
			return;
		}

		// Outside template mode an empty extra row is appended for the user to fill in.
		AddTerm();
	}

	/// <summary>
	/// Loads the template with the given id (a new one when there is none), lets preSearch prepare
	/// the screen from it, and makes it the edited model.
	/// </summary>
	private async Task<OrderPaymentTermModel> Search(long? id, Action<OrderPaymentTermModel> preSearch)
	{
		var model = id.HasValue
			? await _orderPaymentTermSettingsService.Get(id.Value)
			: new OrderPaymentTermModel { IsTemplate = true, Items = new List<OrderPaymentTermItemModel>() };

		preSearch?.Invoke(model);
		Model = model;

		return model;
	}

	/// <summary>
	/// A template is edited as its own term: its rows are the rows of the screen.
	/// </summary>
	private void PreSearch(OrderPaymentTermModel model)
	{
		OrderTerm = model;
	}

	/// <summary>
	/// Lets preSave put the screen's values into the model, then stores a template on the server
	/// (the stored one, with its ids, becomes the model); an order's own terms are only handed
	/// back. Null when the server stored nothing.
	/// </summary>
	private async Task<OrderPaymentTermModel> ApplyChanges(Action<OrderPaymentTermModel> preSave)
	{
		preSave?.Invoke(Model);

		if (!IsEditTemplate)
		{
			return Model;
		}

		var saved = await _orderPaymentTermSettingsService.Save(Model);
		if (saved != null)
		{
			Id = saved.Id;
			Model = saved;
		}

		return saved;
	}

	/// <summary>
	/// The model takes the rows as edited.
	/// </summary>
	private void PreSave(OrderPaymentTermModel model)
	{
		model.Items = Items?.Select(x => x.Model).ToList() ?? new List<OrderPaymentTermItemModel>();
	}

	private async Task<bool> SearchOrderTermsByName(SearchFilterModel filter)
	{
		var terms = await _orderPaymentTermSettingsService.Search(filter);

		// Skip 0 starts a new search and replaces the list; any other value is a next page
		// appended to it.
		if (filter.Skip == 0)
		{
			OrderTerms = new ObservableRangeCollection<OrderPaymentTermModel>(terms);
			RaisePropertyChanged(() => OrderTerms);
		}
		else
		{
			OrderTerms.AddRange(terms);
		}

		return terms.Any();
	}

	/// <summary>
	/// Only templates are checked on the server; an empty name or non-template mode counts as
	/// unique.
	/// </summary>
	private async void ValidateNameUnique()
	{
		if (string.IsNullOrEmpty(Name) || !IsEditTemplate)
		{
			IsNameUnique = true;
		}
		else
		{
			IsNameUnique = await _orderPaymentTermSettingsService.TemplateNameUnique(Id, Name);
		}

		Validate(() => Name);
		RaiseCanExecuteChanged();
	}

	#region Realy methods

	private bool CanRemove(BaseChildControl control)
	{
		return OrderTerm != null && !IsEditTemplate;
	}

	private void Remove(BaseChildControl control)
	{
		OrderTerm = null;
		var closeParameter = new CloseParameter { IsCancel = false, Result = Model };

		_navigationExplorer.CloseWindow(control, closeParameter);
	}

	#endregion Realy methods

	#endregion PrivateMethods
}
