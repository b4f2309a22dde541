/*
 * Edits the customer list of one discount campaign item, or a list of imported customers, as rows
 * of customer view models padded with blank rows. InitData picks the source from its parameter,
 * wraps each DTO in a resolved row whose ParentViewModel points back here, and pads the list to
 * thirty rows. CheckAddNewCustomer appends another blank row once every row holds a customer.
 * CustomerSelectionChanged recomputes SelectedAll from the filled rows. Save writes the chosen
 * rows either to the item or to the parent campaign's bulk add, depending on the IsImportCustomers
 * flag that InitData sets.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign
{
    public class DiscountCampaignLinkCustomersPanelViewModel : DetailedPanelViewModel<DiscountCampaignItemViewModel>, IDiscountCampaignCustomerParentViewModel
    {
        /// <summary>
        /// Minimum row count that InitData pads to. With 12 customers, 18 blank rows are added.
        /// With 30 or more customers, no blank rows are added.
        /// </summary>
        private const int EmptyItemsCount = 30;
        /// <summary>
        /// Held through WeakReferenceEx, and the getter returns its Target. The getter yields null
        /// when no parent was ever assigned.
        /// </summary>
        private WeakReferenceEx<DiscountCampaignViewModel> _parentViewModel;
        /// <summary>
        /// Assigned only when InitData receives an item. In the non-import case Save writes the
        /// result back to it.
        /// </summary>
        private DiscountCampaignItemViewModel _item;
        private bool _selectedAll;

        public DiscountCampaignLinkCustomersPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        private ObservableRangeCollection<DiscountCampaignCustomerViewModel> _customers;
        public ObservableRangeCollection<DiscountCampaignCustomerViewModel> Customers
        {
            get { return _customers; }
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }

        public DelegateCommand DeleteCommand
        {
            get
            {
                // Enabled only while at least one row is selected. The null check keeps it
                // disabled before InitData runs and after ClearDataInternal sets Customers to
                // null.
                return GetCommand(() => DeleteCommand, Delete, () => Customers?.Any(x => x.Selected) == true);
            }
        }

        public DelegateCommand SelectAllCommand
        {
            get
            {
                return GetCommand(() => SelectAllCommand, SelectAll);
            }
        }

        public DiscountCampaignViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<DiscountCampaignViewModel>(value);
            }
        }

        public bool IsImportCustomers { get; set; }

        public bool SelectedAll
        {
            get
            {
                return _selectedAll;
            }
        }

        public void CustomerSelectionChanged()
        {
            // Blank rows, whose Customer is null, are skipped so the padding never clears
            // SelectedAll. When no row is filled, All returns true.
            _selectedAll = Customers.Where(x => x.Customer != null).All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll);
        }

        public void CheckAddNewCustomer()
        {
            // Adds a row only when no blank row is left, so there is always an empty line at the
            // end for the next entry.
            if (Customers.All(x => x.Customer != null)) 
            {
                var customer = DependencyLocatorBase.Resolve<DiscountCampaignCustomerViewModel>();
                customer.ParentViewModel = this;
                customer.Model = new DiscountCampaignCustomerDto();
                // Initialize is started but not awaited, so the row is added to Customers before
                // it finishes.
                _ = customer.Initialize();
                Customers.Add(customer);
            }
        }

        public Task<bool> ValidateCoupon(string couponNumber, DiscountCampaignViewModel campaign = null, DiscountCampaignCustomerViewModel customer = null, DiscountCampaignItemViewModel item = null)
        {
            // Always reports success, so every coupon passes in this panel.
            return Task.FromResult(true);
        }

        protected override async Task InitData(object param)
        {
            IsImportCustomers = false;
            var customers = new List<DiscountCampaignCustomerDto>();
            var items = new List<DiscountCampaignCustomerViewModel>();

            if (param is DiscountCampaignItemViewModel item)
            {
                _item = item;
                customers = _item.Customers.ToList();
            }
            // Marks the panel as importing, which makes Save hand the result to the parent
            // campaign instead of an item.
            if (param is List<DiscountCampaignCustomerDto> importParam)
            {
                IsImportCustomers = true;
                customers = importParam;
            }

            items = customers.Select(c =>
            {
                var customer = DependencyLocatorBase.Resolve<DiscountCampaignCustomerViewModel>();
                customer.ParentViewModel = this;
                customer.Model = c;
                _ = customer.Initialize();
                return customer;
            }).ToList();

            // Pads from the current count up to EmptyItemsCount with blank rows built the same way
            // as real ones.
            for (int i = items.Count; i < EmptyItemsCount; i++)
            {
                var customer = DependencyLocatorBase.Resolve<DiscountCampaignCustomerViewModel>();
                customer.ParentViewModel = this;
                customer.Model = new DiscountCampaignCustomerDto();
                _ = customer.Initialize();
                items.Add(customer);
            }

            Customers = new ObservableRangeCollection<DiscountCampaignCustomerViewModel>(items);
        }

        protected override void ClearDataInternal()
        {
            // Clears selection state, the item and the rows so a reused panel starts empty.
            _selectedAll = false;
            RaisePropertyChanged(nameof(SelectedAll));
            _item = null;
            Customers = null;
        }

        protected override Task Save()
        {
            // Only rows that hold a customer and are ticked count as a selection.
            var selectedCustomers = Customers.Where(x => x.Customer != null && x.Selected).ToList(); 
            
            
            // With no selection, every filled row is saved. For example, with 5 filled rows and 2
            // ticked, 2 are saved. With none ticked, all 5 are saved.
            var campaignCustomers = selectedCustomers.Any()           
                ? selectedCustomers.Select(x => x.Model).ToList()
                : Customers.Where(x => x.Customer != null).Select(x => x.Model).ToList(); 

            if (IsImportCustomers)
            {
                ParentViewModel.BulkAddCustomersToCampaign(campaignCustomers);
            } 
            else
            {
                _item.Customers = campaignCustomers;
            }

            // The base save runs only after the result has been written to its target.
            return base.Save();
        }

        protected override bool CanSave()
        {
            // Saving is allowed only when no row reports errors. It returns false while Customers
            // is null.
            return Customers?.All(x => !x.HasErrors) == true;
        }

        private void SelectAll()
        {
            // Toggles all filled rows. If all were already selected they are cleared; otherwise
            // all become selected. Blank rows are left as they are.
            var param = !SelectedAll;
            var customers = Customers.Where(x => x.Customer != null).ToList();
            customers.ForEach(x => x.Selected = param);
        }

        private void Delete()
        {
            var selectedModels = Customers.Where(x => x.Selected);
            // Removes every ticked row, blank ones included. RaiseCanExecuteChanged then lets
            // DeleteCommand re-evaluate against the shorter list.
            Customers.RemoveRange(selectedModels);

            RaiseCanExecuteChanged();
        }
    }
}
