/*
 * Hosts one customer's item summary list, passes the customer id down to it and receives back the
 * rows to save. The constructor makes this panel the list's weak parent and turns on
 * SearchOnChange. SaveItemsAsync copies the rows it is given into _items, which SelectedItems
 * returns, then runs the panel's Save. Initializing initializes the list before the base class,
 * loading data refreshes the list, and clearing empties the stored rows and starts the list's
 * filter clear without awaiting it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace OMS.ViewModels.SaleOrder.ItemSummary
{
    public class CustomerItemSummaryPanelViewModel : DetailedPanelViewModel, ICustomerItemsViewModel
    {
        #region Fields

        private string _customerName;
        private long? _customerId;
        private IList<CustomerItemSummaryListItemViewModel> _items;
        /// <summary>
        /// Changed only by this panel's SelectAll command; it never looks at the rows' actual
        /// selection.
        /// </summary>
        private bool _selectedAll;

        #endregion Fields

        #region Constructor

        public CustomerItemSummaryPanelViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerItemSummaryListViewModel itemSummaryViewModel)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            ItemSummaryViewModel = itemSummaryViewModel;
            ItemSummaryViewModel.SearchOnChange = true;
            ItemSummaryViewModel.ParentViewModel = this;

            _items = new List<CustomerItemSummaryListItemViewModel>();
        }

        #endregion Constructor

        #region Commands

        public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);

        #endregion Commands

        #region Properties

        public CustomerItemSummaryListViewModel ItemSummaryViewModel { get; }

        /// <summary>
        /// The setter hands the id to the list before storing it here and raises no change
        /// notification.
        /// </summary>
        public long? CustomerId
        {
            get => _customerId;
            set
            {
                ItemSummaryViewModel.CustomerId = value;
                _customerId = value;
            }
        }

        public string CustomerName { get => _customerName; set { _customerName = value; RaisePropertyChanged(() => CustomerName); } }

        public bool SelectedAll => _selectedAll;

        #endregion Properties

        #region Methods

        public IList<CustomerItemSummaryListItemViewModel> SelectedItems() => _items;

        public Task SaveItemsAsync(IList<CustomerItemSummaryListItemViewModel> items)
        {
            // A copy is stored, so later changes to the caller's list do not change what
            // SelectedItems returns.
            _items = new List<CustomerItemSummaryListItemViewModel>(items);

            return Save();
        }

        protected override async Task InitData(object param)
        {
            // Loading the panel's data means reloading the list with its current filter and
            // customer.
            await ItemSummaryViewModel.RefreshData();
        }

        protected override async Task<bool> InitializeInternal()
        {
            await ItemSummaryViewModel.Initialize();

            return await base.InitializeInternal();
        }

        protected override void ClearDataInternal()
        {
            _items = new List<CustomerItemSummaryListItemViewModel>();

            // The clear is started but not awaited, so it can still be running after this method
            // returns.
            ItemSummaryViewModel.ClearFilterCommand.ExecuteAsync().Forget();
        }

        private void SelectAll()
        {
            // Flips this panel's own flag and applies it to every list row; the list's SelectedAll
            // is left unchanged.
            _selectedAll = !SelectedAll;
            SelectAllItems(_selectedAll);
        }

        private void SelectAllItems(bool isSelected)
        {
            foreach (var item in ItemSummaryViewModel.Items)
            {
                item.Selected = isSelected;
            }
        }

        #endregion Methods
    }
}
