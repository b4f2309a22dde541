/*
 * Backs a dialog that edits which customers and customer types a commission penalty rule lists,
 * and whether the rule includes or excludes them. InitializeInternal loads every customer type,
 * takes the optional "InputModel" rules object from the view params and copies its lists into the
 * selection collections. The search command fills Customers page by page, and the SelectedCustomer
 * setter moves a picked customer into SelectedCustomers. Save writes the selections back into
 * Model and hands Model to the dialog as its result, while CloseDialog hands Model back as it
 * stands.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Threading.Tasks;

namespace OMS.ViewModels.Commission.Dialogs;

public class CommissionPenaltyExceptionsViewModel : BaseViewModel
{
	private readonly CustomerService _customerService;
	private readonly CustomerTypeService _customerTypeService;

	private ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> _customers;
	private ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> _selectedCustomers;

	private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
	private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

	private bool _include;
	private bool _exclude;

	private string _selectedCustomerText;

	public CommissionPenaltyExceptionsViewModel(
		NavigationManager navigationManager,
		Messenger messenger,
		ViewParams viewParams,
		CustomerService customerService,
		CustomerTypeService customerTypeService) : base(navigationManager, messenger, viewParams)
	{
		_customerService = customerService;
		_customerTypeService = customerTypeService;
	}

	public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
		GetAsyncCommand(() => SearchCustomersByNameCommand, (SearchFilterModel filter) => SearchCustomersByName(filter));

	public DelegateCommand SaveCommand =>
		GetCommand(() => SaveCommand, (BaseDialogContent dialog) => Save(dialog));

	public DelegateCommand CloseDialogCommand =>
		GetCommand(() => CloseDialogCommand, (BaseDialogContent dialog) => CloseDialog(dialog));

	public DelegateCommand DeleteCustomerCommand =>
		GetCommand(() => DeleteCustomerCommand, (Models.Shared.Customer.CustomerShortDto customer) => DeleteCustomer(customer));

	public ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> Customers { get => _customers; set => SetProperty(ref _customers, value); }

	public ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> SelectedCustomers { get => _selectedCustomers; set => SetProperty(ref _selectedCustomers, value); }

	public string SelectedCustomerText { get => _selectedCustomerText; set => SetProperty(ref _selectedCustomerText, value); }

	public Models.Shared.Customer.CustomerShortDto SelectedCustomer
	{
		// The getter always returns null and the setter raises the change after every set, so a
		// bound picker reads back no selection once a pick has been handled.
		get => null;
		set
		{
			// Null is ignored, and duplicates are detected by Id rather than by reference, so a
			// customer from a fresh search page that is already selected is not added twice.
			// SelectedCustomers must already exist, which InitializeInternal guarantees.
			if (value != null && SelectedCustomers.All(x => x.Id != value.Id))
			{
				SelectedCustomers.Add(value);
				SelectedCustomerText = null;
			}

			RaisePropertyChanged(() => SelectedCustomer);
		}
	}

	public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(ref _customerTypes, value); }
	public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set => SetProperty(ref _selectedCustomerTypes, value); }

	/// <summary>
	/// Both are read-only and are set only from Model during initialization, so with a model they
	/// are always opposite. Without a model both stay false, and Save then stores Include as false.
	/// </summary>
	public bool Include => _include;
	public bool Exclude => _exclude;

	public CommissionPenaltyAdditionalRulesDto Model { get; set; }

	protected override async Task<bool> InitializeInternal()
	{
		var customerTypes = await _customerTypeService.Search(new CustomerTypeFilter());
		CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

		if (ViewParams.HasValue<CommissionPenaltyAdditionalRulesDto>("InputModel"))
		{
			Model = ViewParams.Get<CommissionPenaltyAdditionalRulesDto>("InputModel");
		}

		if (Model != null)
		{
			if (Model.ExcludeCustomers.Count > 0)
			{
				// Excluded customers are stored as name pairs, so they are projected into short
				// customer objects that carry only Id and Name, the shape SelectedCustomers holds.
				var customers = Model.ExcludeCustomers.Select(x => new Models.Shared.Customer.CustomerShortDto
				{
					Id = x.Id,
					Name = x.Name
				});

				SelectedCustomers = new ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto>(customers);
			}

			if (Model.ExcludeCustomerTypes?.Count > 0)
			{
				SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(Model.ExcludeCustomerTypes);
			}

			_include = Model.Include;
			RaisePropertyChanged(() => Include);

			_exclude = !Model.Include;
			RaisePropertyChanged(() => Exclude);
		}

		// Empty collections are put in place when the model supplied nothing, so the
		// SelectedCustomer setter, DeleteCustomer and Save can use them without null checks.
		if (SelectedCustomers == null)
		{
			SelectedCustomers = new ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto>();
		}

		if (SelectedCustomerTypes == null)
		{
			SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
		}

		return await base.InitializeInternal();
	}

	private void Save(BaseDialogContent dialog)
	{
		// The reverse of InitializeInternal: the selections are written back into the model, which
		// is returned as the dialog result.
		Model ??= new CommissionPenaltyAdditionalRulesDto();
		// Converts the selections back into Id and name pairs. The lists are rebuilt, so the model
		// does not share the view model's collections.
		Model.ExcludeCustomers = SelectedCustomers.Select(x => new NameDto(x.Id, x.Name)).ToList();
		Model.ExcludeCustomerTypes = SelectedCustomerTypes.ToList();
		Model.Include = Include;
		dialog?.DialogContainer.SetResult(Model);
	}

	private void CloseDialog(BaseDialogContent dialog)
	{
		// This view model changes Model only in Save, so closing returns none of the edits made
		// since the dialog opened.
		dialog?.DialogContainer.SetResult(Model);
	}

	private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
	{
		var entities = await _customerService.SearchCustomersByName(filter);

		// Skip of 0 marks a new search, so the list is replaced. Later pages are appended. For
		// example, Skip 0 with 20 results sets 20 rows, and Skip 20 with no results leaves them
		// and returns false.
		if(filter.Skip == 0)
		{
			Customers = new ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto>(entities);
		}
		else
		{
			Customers.AddRange(entities);
		}

		return entities.Any();
	}

	private void DeleteCustomer(Models.Shared.Customer.CustomerShortDto customer)
	{
		// Removal uses the collection's own equality, while the SelectedCustomer setter compares
		// by Id.
		SelectedCustomers.Remove(customer);
	}
}
