/*
 * Collects a list of customers and a set of pricing options for a bulk price update, then sends
 * them to the item service in one request. Initialization loads the price levels and picks the
 * first as the default. It reads whether company settings use markup or margin to choose the
 * percent column header, takes an optional BulkPriceUpdateFilter from the view parameters, and
 * fills Customers with blank line view models. Zone and customer-type searches feed a customer
 * load that fills blank lines first and then appends new ones. Applying asks for confirmation,
 * builds an AssignCustomerItemsPriceFilter, calls one of two item service methods depending on the
 * action type, and closes the window on success.
 */
using MireDex.Client.Commands;
using System.Collections.ObjectModel;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Customer.AssignPrice;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Item;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.AssignItemPrices;
using OMS.Domain.Models.Filter;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Item.Pricing
{
	public class BulkPriceUpdateCustomerPricingViewModel: ValidationViewModel
	{
		/// <summary>
		/// Number of blank customer lines created at load. Once at least this many lines hold a
		/// customer, UpdateCustomersList adds one more blank line.
		/// </summary>
		private const int EmptyLinesCount = 25;

		private readonly ZoneService _zoneService;
		private readonly CustomerTypeService _customerTypeService;
		private readonly CustomerService _customerService;
		private readonly PriceLevelService _priceLevelService;
		private readonly CompanySettingsProvider _companySettingsProvider;
		private readonly ItemService _itemService;

		private NameDto _selectedCustomerZone;
		private ObservableRangeCollection<NameDto> _zones;

		private CustomerTypeDto _selectedCustomerType;
		private ObservableRangeCollection<CustomerTypeDto> _customerTypes;

		private ObservableRangeCollection<AssignItemPricesCustomerViewModel> _customers;

		private AssignCustomerItemsPriceActionType _assignCustomerItemsPriceActionType;

		private bool _addDiscountBasedPrice;
		private bool _addDiscountCustomPrice;

		private decimal? _discountBasedPrice;
		private decimal? _discountCustomPrice;

		private bool _saveAsFixedCustomPrice;

		private DiscountType _discountTypeBasedPrice;
		private DiscountType _discountTypeCustomPrice;

		private PriceBaseEx? _selectedPriceBaseCustomPrice;
		private decimal? _percentCustomPrice;
		private DiscountType _marginTypeCustomPrice;

		private RoundupOption? _roundupOptionCustomPrice;
		private bool _roundupCustomPrice;

		private ObservableCollection<PriceLevelDto> _priceLevels;
		private PriceLevelDto _selectedPriceLevel;

		/// <summary>
		/// Filter taken from the "InputModel" view parameter. It stays null when that parameter is
		/// absent and is passed unchanged as the first argument to both item service calls.
		/// </summary>
		private BulkPriceUpdateFilter _filter;

		public BulkPriceUpdateCustomerPricingViewModel(
			IValidationManager validationManager,
			NavigationManager navigationManager,
			Messenger messenger,
			ViewParams viewParams,
			ZoneService zoneService,
			CustomerTypeService customerTypeService,
			CustomerService customerService,
			PriceLevelService priceLevelService,
			CompanySettingsProvider companySettingsProvider,
			ItemService itemService
			)
			: base(validationManager, navigationManager, messenger, viewParams)
		{
			_zoneService = zoneService;
			_customerTypeService = customerTypeService;
			_customerService = customerService;
			_priceLevelService = priceLevelService;
			_companySettingsProvider = companySettingsProvider;
			_itemService = itemService;
		}

		#region Commands

		public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand(() => SearchZonesCommand, SearchZones);
		public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesCommand => GetAsyncCommand(() => SearchCustomerTypesCommand, SearchCustomerTypes);
		public DelegateCommand AssignCustomersCommand => GetCommand(() => AssignCustomersCommand, () => AssignCustomersAsync().Forget());
		public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilters);
		/// <summary>
		/// The window argument is the control that is closed after a successful apply. The command
		/// is enabled only while CanApplyCustomerPricing returns true.
		/// </summary>
		public DelegateCommand ApplyCustomerPricingCommand => GetCommand<BaseChildControl>(() => ApplyCustomerPricingCommand, window => ApplyCustomerPricingAsync(window).Forget(), CanApplyCustomerPricing);

		#endregion

		#region Properties

		public NameDto SelectedCustomerZone { get => _selectedCustomerZone; set => SetProperty(() => SelectedCustomerZone, ref _selectedCustomerZone, value); }
		public ObservableRangeCollection<NameDto> Zones { get => _zones; set => SetProperty(() => Zones, ref _zones, value); }

		public CustomerTypeDto SelectedCustomerType { get => _selectedCustomerType; set => SetProperty(() => SelectedCustomerType, ref _selectedCustomerType, value); }
		public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(() => CustomerTypes, ref _customerTypes, value); }

		public ObservableRangeCollection<AssignItemPricesCustomerViewModel> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }

		public AssignCustomerItemsPriceActionType AssignCustomerItemsPriceActionType { get => _assignCustomerItemsPriceActionType; set => SetProperty(() => AssignCustomerItemsPriceActionType, ref _assignCustomerItemsPriceActionType, value); }

		public bool SaveAsFixedCustomPrice { get => _saveAsFixedCustomPrice; set => SetProperty(() => SaveAsFixedCustomPrice, ref _saveAsFixedCustomPrice, value); }

		public bool AddDiscountBasedPrice { get => _addDiscountBasedPrice; set => SetProperty(() => AddDiscountBasedPrice, ref _addDiscountBasedPrice, value); }
		public bool AddDiscountCustomPrice { get => _addDiscountCustomPrice; set => SetProperty(() => AddDiscountCustomPrice, ref _addDiscountCustomPrice, value); }

		/// <summary>
		/// Required only while AddDiscountBasedPrice is true, so an empty discount counts as a
		/// validation error only when that option is on.
		/// </summary>
		[RequiredRule(IsEnableValidationProperty = nameof(AddDiscountBasedPrice))]
		public decimal? DiscountBasedPrice { get => _discountBasedPrice; set => SetProperty(() => DiscountBasedPrice, ref _discountBasedPrice, value); }

		/// <summary>
		/// Required only while AddDiscountCustomPrice is true.
		/// </summary>
		[RequiredRule(IsEnableValidationProperty = nameof(AddDiscountCustomPrice))]
		public decimal? DiscountCustomPrice { get => _discountCustomPrice; set => SetProperty(() => DiscountCustomPrice, ref _discountCustomPrice, value); }

		public DiscountType DiscountTypeBasedPrice { get => _discountTypeBasedPrice; set => SetProperty(() => DiscountTypeBasedPrice, ref _discountTypeBasedPrice, value); }
		public DiscountType DiscountTypeCustomPrice { get => _discountTypeCustomPrice; set => SetProperty(() => DiscountTypeCustomPrice, ref _discountTypeCustomPrice, value); }

		public ObservableCollection<PriceLevelDto> PriceLevels { get => _priceLevels; set => SetProperty(() => PriceLevels, ref _priceLevels, value); }
		public PriceLevelDto SelectedPriceLevel { get => _selectedPriceLevel; set => SetProperty(() => SelectedPriceLevel, ref _selectedPriceLevel, value); }

		public PriceBaseEx? SelectedPriceBaseCustomPrice { get => _selectedPriceBaseCustomPrice; set => SetProperty(() => SelectedPriceBaseCustomPrice, ref _selectedPriceBaseCustomPrice, value); }

		public decimal? PercentCustomPrice { get => _percentCustomPrice; set => SetProperty(() => PercentCustomPrice, ref _percentCustomPrice, value); }

		public DiscountType MarginTypeCustomPrice { get => _marginTypeCustomPrice; set => SetProperty(() => MarginTypeCustomPrice, ref _marginTypeCustomPrice, value); }
		public bool RoundupCustomPrice { get => _roundupCustomPrice; set => SetProperty(() => RoundupCustomPrice, ref _roundupCustomPrice, value); }

		/// <summary>
		/// Required only while RoundupCustomPrice is set. Without rounding, the option is not
		/// validated and is sent as null.
		/// </summary>
		[RequiredRule(IsEnableValidationProperty = nameof(RoundupCustomPrice))]
		public RoundupOption? RoundupOptionCustomPrice { get => _roundupOptionCustomPrice; set => SetProperty(() => RoundupOptionCustomPrice, ref _roundupOptionCustomPrice, value); }

		/// <summary>
		/// True for every action type except AssignCustomPrice.
		/// </summary>
		public bool IsDisableCustomPriceValidation => AssignCustomerItemsPriceActionType != AssignCustomerItemsPriceActionType.AssignCustomPrice;

		/// <summary>
		/// Set once during initialization from the company setting. This property raises no change
		/// notification of its own.
		/// </summary>
		public string PercentHeader { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Counts the lines that hold a customer. For example, with 25 filled lines the count
		/// reaches EmptyLinesCount and one blank line is added; with 24 filled, nothing is added.
		/// The method then refreshes bindings and command state so the apply command re-evaluates.
		/// </summary>
		public void UpdateCustomersList()
		{
			if (Customers.Where(x => x.Customer != null).ToList().Count >= EmptyLinesCount)
			{
				InitNewCustomerLineItem();
			}

			RaisePropertiesChanged();
			RaiseCanExecuteChanged();
		}

		/// <summary>
		/// A new blank line is always added after a removal, so the total number of lines stays the
		/// same.
		/// </summary>
		public void RemoveCustomer(AssignItemPricesCustomerViewModel customerModel)
		{
			Customers.Remove(customerModel);
			InitNewCustomerLineItem();
			RaisePropertyChanged();
			RaiseCanExecuteChanged();
		}

		#endregion

		#region Load

		/// <summary>
		/// Wait(true) shows the busy state, and the finally block clears it even if a service call
		/// throws. Base initialization runs only after these steps complete.
		/// </summary>
		protected override async Task<bool> InitializeInternal()
		{
			Wait(true);
			try
			{
				var priceLevels = await _priceLevelService.GetAllAsync();
				PriceLevels = new ObservableCollection<PriceLevelDto>(priceLevels);
				// The first price level becomes the default, or null when the service returns
				// none.
				SelectedPriceLevel = PriceLevels.FirstOrDefault();

				var companySettings = await _companySettingsProvider.Get();
				PercentHeader = companySettings.UseMarkupForSellingPrice ? OMS.Resources.Dictionary.m_Markup : OMS.Resources.Dictionary.m_Margin;

				if (ViewParams.HasValue<BulkPriceUpdateFilter>("InputModel"))
				{
					_filter = ViewParams.Get<BulkPriceUpdateFilter>("InputModel");
				}

				// The collection must exist before InitNewCustomerLineItem runs, since that method
				// adds into it.
				Customers = new ObservableRangeCollection<AssignItemPricesCustomerViewModel>();
				for (var i = 0; i < EmptyLinesCount; i++)
				{
					InitNewCustomerLineItem();
				}
			}
			finally
			{
				Wait(false);
			}
			return await base.InitializeInternal();
		}

		#endregion

		#region Commands Methods

		/// <summary>
		/// A Skip of 0 starts a new search and replaces the list; any other Skip is a later page
		/// and is appended. Returns whether this page had results, so paging can stop at an empty
		/// page.
		/// </summary>
		private async Task<bool> SearchZones(SearchFilterModel filter)
		{
			var zones = (await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()))).ToList();

			if (filter.Skip == 0)
				Zones = new ObservableRangeCollection<NameDto>(zones);
			else
				Zones.AddRange(zones);

			return (zones.Count > 0);
		}

		/// <summary>
		/// Uses the same paging rule as SearchZones: replace on Skip 0, otherwise append, and
		/// return whether anything came back.
		/// </summary>
		private async Task<bool> SearchCustomerTypes(SearchFilterModel filter)
		{
			var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()))).ToList();

			if (filter.Skip == 0)
				CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
			else
				CustomerTypes.AddRange(customerTypes);

			return (customerTypes.Count > 0);
		}

		/// <summary>
		/// Assign Customers by filter
		/// </summary>
		private async Task AssignCustomersAsync()
		{
			Wait(true);
			try
			{
				// Does nothing unless a zone or a customer type is selected. Both ids are passed,
				// with null for the one not selected.
				if (SelectedCustomerZone?.Id != null || SelectedCustomerType?.Id != null)
				{
					var customers = await _customerService.LoadForSaleOrderSplit(SelectedCustomerZone?.Id, SelectedCustomerType?.Id);

					if (customers.Count > 0)
					{
						foreach (var customer in customers)
						{
							// Each loaded customer fills the earliest blank line; a new line is
							// created only when no blank line remains. Customers already in the
							// list are not checked for, so loading the same filter twice lists
							// them again.
							if (Customers.Any(x => x.Customer == null))
							{
								Customers.First(x => x.Customer == null).Customer = customer;
								continue;
							}

							// The new line is wired to this view model as its parent and gets its
							// customer before Initialize runs, unlike InitNewCustomerLineItem,
							// which initializes a blank line.
							var vm                  = DependencyLocatorBase.DependencyContainer.Resolve<AssignItemPricesCustomerViewModel>();
							vm.ParentViewModel  = this;
							vm.Customer         = customer;
							vm.Initialize();

							Customers.Add(vm);
						}

						// Runs once after all customers are placed, adding a trailing blank line
						// if the filled lines reach EmptyLinesCount.
						UpdateCustomersList();
					}
				}
			}
			finally
			{
				Wait(false);
			}
		}
		
		/// <summary>
		/// Create new customer line vm item
		/// </summary>
		private void InitNewCustomerLineItem()
		{
			// Each line is a fresh view model resolved from the container and linked back to this
			// view model through ParentViewModel.
			var assignItemPricesCustomerViewModel = DependencyLocatorBase.DependencyContainer.Resolve<AssignItemPricesCustomerViewModel>();
			assignItemPricesCustomerViewModel.ParentViewModel = this;
			assignItemPricesCustomerViewModel.Initialize();
			Customers.Add(assignItemPricesCustomerViewModel);
		}

		/// <summary>
		/// Clear search filter properties
		/// </summary>
		private void ClearFilters()
		{
			SelectedCustomerZone = null;
			SelectedCustomerType = null;
		}

		private bool CanApplyCustomerPricing(BaseChildControl window)
		{
			// A null Customers list counts as having no customers. Applying needs at least one
			// filled line and no validation or unhandled errors.
			var hasValidCustomers = Customers?.Any(x => x.Customer != null) == true;
			return hasValidCustomers && !HasErrors && !HasUnhandledErrors;
		}
		
		/// <summary>
		/// Shows the message in the program's message box: a question (text ending with "?") is
		/// answered Yes or No, any other message only with OK.
		/// </summary>
		private Task<System.Windows.MessageBoxResult> ShowMessage(string message)
		{
			// Trailing whitespace is ignored when checking for the question mark. A null message
			// gets only OK.
			var buttons = message?.TrimEnd().EndsWith("?") == true ? System.Windows.MessageBoxButton.YesNo : System.Windows.MessageBoxButton.OK;
			return new OMS.View.Core.Controls.Dialog.DialogControl<System.Windows.MessageBoxResult>(typeof(OMS.View.Core.Controls.Dialog.CustomMessageBoxControl))
				.ShowDialog(buttons, "SquidERP", message);
		}

		/// <summary>
		/// Apply selected prices to customers
		/// </summary>
		private async Task ApplyCustomerPricingAsync(BaseChildControl window)
		{
			// The update proceeds only on Yes, which ShowMessage offers only when the text ends
			// with a question mark; any other answer leaves everything unchanged.
			if (await ShowMessage(OMS.Resources.Dictionary.confirmContinue) == System.Windows.MessageBoxResult.Yes)
			{
				// Blank lines and customers without an Id are skipped.
				var customerIds = Customers.Where(x => x.Customer?.Id != null).Select(x => x.Customer.Id.Value).ToList();

				Wait(true);
				try
				{
					var result = false;

					// Discount amounts are sent only when their option is on, otherwise null,
					// while discount types and flags are always sent. Price base falls back to
					// PriceBaseEx.Last when none is selected.
					var filter = new AssignCustomerItemsPriceFilter
					{
						CustomerIds                         = customerIds,
						PriceLevelId                        = SelectedPriceLevel?.Id,
						AssignCustomerItemsPriceActionType  = AssignCustomerItemsPriceActionType,
						AddDiscountBasedPrice               = AddDiscountBasedPrice,
						DiscountBasedPrice                  = AddDiscountBasedPrice ? DiscountBasedPrice : null,
						DiscountTypeBasedPrice              = DiscountTypeBasedPrice,
						AddDiscountCustomPrice              = AddDiscountCustomPrice,
						DiscountCustomPrice                 = AddDiscountCustomPrice ? DiscountCustomPrice : null,
						DiscountTypeCustomPrice             = DiscountTypeCustomPrice,
						UpdateCustomerItemPrice             = SaveAsFixedCustomPrice,

						PriceBase                           = SelectedPriceBaseCustomPrice ?? PriceBaseEx.Last,
						Percent                             = PercentCustomPrice,
						RoundupOption                       = RoundupCustomPrice ? RoundupOptionCustomPrice : (RoundupOption?)null,
						MarginType                          = MarginTypeCustomPrice
					};

					// Any action type other than these two calls no service and leaves result
					// false, which leads to the failure message.
					switch (filter.AssignCustomerItemsPriceActionType)
					{
						case AssignCustomerItemsPriceActionType.AssignPriceLevel:
						{
							result = await _itemService.AssignCustomerItemsPrice(_filter, filter);
						}
						break;

						case AssignCustomerItemsPriceActionType.AssignCustomPrice:
						{
							result = await _itemService.AssignCustomerItemsCustomPrice(_filter, filter);
						}
						break;
					}

					if (result)
					{
						// The tab closes through its own close; on failure it stays open so the user can retry.
						NavigationManager.CloseWindow(window, new CloseParameter());
					}
					else
					{
						await ShowMessage(OMS.Resources.Dictionary.unableToApplyCustomerPricing);
					}
				}
				finally
				{
					// Clears the busy state whether the service call succeeded, failed or threw.
					Wait(false);
				}
			}
		}
		
		#endregion
	}
}
