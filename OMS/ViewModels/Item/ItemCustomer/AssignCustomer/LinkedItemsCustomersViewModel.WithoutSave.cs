/*
 * Lets the user link the items chosen in the item list to one or more customers. InitData copies
 * the parent list's ticked items, minus finished-goods groups, into Items, starts an empty
 * customer list and adds one customer row to it. AddCustomerCommand appends a row that is resolved
 * from the container and initialized with this panel as its parent, and RemoveCustomer drops a
 * row; both then raise the can-execute change. ParentViewModel must be set before InitData runs,
 * because InitData reads it without a null check.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.Item.List;

namespace OMS.ViewModels.Item.ItemCustomer.AssignCustomer
{
    public class LinkedItemsCustomersViewModel : DetailedPanelViewModel
    {
        private readonly ItemService _itemService;

        /// <summary>
        /// Null until ParentViewModel is first set, and the getter then reads through the wrapper's
        /// Target.
        /// </summary>
        private WeakReferenceEx<ItemListViewModel> _parentViewModel;
        private IList<NameDescriptionDto> _items;
        private ObservableCollection<LinkedCustomerViewModel> _customers;

        public SimpleAsyncDelegateCommand AddCustomerCommand =>
            GetAsyncCommand(() => AddCustomerCommand, AddCustomer);

        public LinkedItemsCustomersViewModel(IValidationManager validationManager, NavigationManager navigationManager,
            Messenger messenger, ViewParams viewParams, ItemService itemService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
        }

        public ItemListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemListViewModel>(value);
        }

        public IList<NameDescriptionDto> Items
        {
            get => _items;
            set => _items = value;
        }

        public ObservableCollection<LinkedCustomerViewModel> Customers
        {
            get => _customers;
            set => _customers = value;
        }

        public void RemoveCustomer(LinkedCustomerViewModel customer)
        {
            Customers.Remove(customer);

            // Removing the last row leaves Count at 0, so CanSave then returns false.
            RaiseCanExecuteChanged();
        }

        private async Task AddCustomer()
        {
            var vm = DependencyLocatorBase.Resolve<LinkedCustomerViewModel>();
            vm.ParentViewModel = this;
            await vm.Initialize();

            Customers.Add(vm);
            RaiseCanExecuteChanged();
        }

        protected override async Task InitData(object param)
        {
            // An item must be ticked as well as being in SelectedItems. For example, three ticked
            // items, one of them a finished-goods group, give two Items.
            var items = ParentViewModel.SelectedItems.Where(x =>
                    x.Selected && x.Type != ItemType.FinishedGoodsGroup)
                .Select(x => new NameDescriptionDto
                {
                    Id = x.Id,
                    Name = x.Name,
                    Description = x.Description
                });

            // Copying into a new list runs the deferred query once, so a later change to the
            // parent's selection does not alter Items.
            Items = new List<NameDescriptionDto>(items);
            Customers = new ObservableCollection<LinkedCustomerViewModel>();
            await AddCustomer();
        }

        protected override void ClearDataInternal()
        {
            // Both lists stay null until the next InitData, and CanSave copes with that through
            // its null check by returning false.
            Customers = null;
            Items = null;
        }

        protected override bool CanSave()
        {
            // An empty list fails the Count check, and because All stops at the first row that
            // fails to validate, the rows after it are not validated.
            return Customers?.Count > 0 &&
                   Customers.All(x => x.Validate() == ValidationResult.Successful);
        }
    }
}
