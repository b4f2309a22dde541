/*
 * Side panel that assigns one set of customers to every inventory item selected in the item list,
 * in one call. InitData copies the selected items into Items and starts the Customers list with
 * one empty row. AddCustomer creates more rows, and each row removes itself through
 * RemoveCustomer. Save stays disabled until there is at least one row and every row validates.
 * Saving asks for confirmation, sends all customer ids and item ids to
 * ItemService.BulkAssignCustomers, raises the saved event and closes the panel.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.List;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.ViewModels.Item.ItemCustomer.AssignCustomer;

public class LinkedItemsCustomersViewModel : DetailedPanelViewModel
{
	#region Fields

	private readonly ItemService _itemService;
	/// <summary>
	/// The item list whose SelectedItems InitData reads; it must be set before the panel
	/// initialises.
	/// </summary>
	private WeakReferenceEx<ItemListViewModel> _parentViewModel;
    private IList<NameDescriptionDto> _items;
    private ObservableCollection<LinkedCustomerViewModel> _customers;

    #endregion Fields

    #region Constructor

    public LinkedItemsCustomersViewModel(IValidationManager validationManager,
        NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ItemService itemService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
		_itemService = itemService;
    }

    #endregion Constructor

    #region Commands

    public SimpleAsyncDelegateCommand AddCustomerCommand =>
        GetAsyncCommand(() => AddCustomerCommand, AddCustomer);
	
    #endregion Commands
	
    #region Properties

    public ItemListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemListViewModel>(value);
    }
    public IList<NameDescriptionDto> Items
    {
        get => _items;
        set => SetProperty(() => Items, ref _items, value);
    }

    public ObservableCollection<LinkedCustomerViewModel> Customers
    {
        get => _customers;
        set => SetProperty(() => Customers, ref _customers, value);
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Called by a row's Remove. Removing the last row disables Save, since CanSave needs at least
    /// one row.
    /// </summary>
    public void RemoveCustomer(LinkedCustomerViewModel customer)
    {
        Customers.Remove(customer);
        RaiseCanExecuteChanged();
    }

    private async Task AddCustomer()
    {
        // The parent is set before Initialize and before the row joins the list, so the row's
        // search and Remove can reach this panel.
        var vm = DependencyLocatorBase.Resolve<LinkedCustomerViewModel>();
        vm.ParentViewModel = this;
        await vm.Initialize();
        Customers.Add(vm);
        RaiseCanExecuteChanged();
    }

    protected override async Task InitData(object param)
    {
        // Keeps entries still flagged Selected and drops non-inventory items. Example: three
        // selected items, one of them non-inventory, give two Items.
        var items = ParentViewModel.SelectedItems.Where(x => x.Selected && x.Type != Shared.Common.Enums.Item.ItemType.NonInventoryItem).Select(x => new NameDescriptionDto
        {
            Id = x.Id,
            Name = x.Name,   
            Description = x.Description,
        });
        Items = new List<NameDescriptionDto>(items);
        Customers = new ObservableCollection<LinkedCustomerViewModel>();
        // The panel opens with one empty row to fill in.
        await AddCustomer();
    }

    protected override void ClearDataInternal()
    {
        Customers = null;
        Items = null;
	}
  
    /// <summary>
    /// Example: with two rows, one still without a customer, that row fails its RequiredRule and
    /// Save stays disabled.
    /// </summary>
    protected override bool CanSave()
    {
        if (Customers?.Count > 0)
            return Customers.All(x => x.Validate() == ValidationResult.Successful);

        return false;
	}
	
    protected override async Task Save()
    {
        bool result = await new OMS.ViewModels.Core.Helpers.MessageDialog().ShowYesNoQuestion("Are you sure?");

        // Declining the question leaves the panel open and calls no service.
        if (!result)
            return;

        // Every listed customer is assigned to every item; items without an Id are left out.
        var param = new OMS.Models.Shared.Item.BulkAssignCustomersToItemsModel()
        {
            CustomerIds = Customers.Select(x => x.Customer.Id.Value).ToList(),
            ItemIds = Items.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
        };

        var response = await _itemService.BulkAssignCustomers(param);

        // The saved event is raised only after the service call has completed, and the panel
        // closes afterwards.
        InvokeSaved();

        ClosePanel();
    }

	#endregion Methods
}
