/*
 * Edit model for one row in an item's list of linked customers, wrapping an ItemLinkedCustomerDto.
 * The row reaches its list through ParentViewModel, and the item through the list's own
 * ParentViewModel. Choosing a customer seeds the row from the item: costs come from the item's
 * AvgCost, and price settings are copied from the item's warehouse-independent price levels with
 * their ids cleared, plus an added custom "CP" level. Price level A is selected, and the row is
 * registered with the list as new or edited. A row whose customer is a parent pushes its price
 * settings to the rows whose ParentIds hold its customer id. A validation rule rejects a customer
 * already used by another row.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Pricing;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Remote.Services.Customer;

namespace OMS.ViewModels.Item.ItemCustomer
{
    public partial class ItemLinkedCustomerViewModel : EditViewModel<ItemLinkedCustomerDto>,
        ICustomerLinkedItemViewModel<ItemLinkedCustomerDto>
    {
        private readonly CustomerService _customerService;
        private bool _selected;
        private WeakReferenceEx<ItemLinkedCustomersListViewModel> _parentViewModel;
        private ObservableRangeCollection<CustomerShortDto> _customers;

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                () => SearchCustomersByNameCommand, SearchCustomersByName);

        public ItemLinkedCustomerViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, CustomerService customerService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
        }

        #region IBaseListItemModel

        /// <summary>
        /// A fresh row gives false until it has a saved Id or a chosen customer.
        /// </summary>
        public bool CanModify => Id != null || Customer != null;

        public bool IsPriceSettingsReady => true;

        public ItemLinkedCustomersListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemLinkedCustomersListViewModel>(value);
        }

        public long? Id => Model.Id;
        /// <summary>
        /// The interface setter writes Model.Id, while the public Id stays read-only.
        /// </summary>
        long? OMS.Shared.Common.Models.IIdModel.Id { get => Id; set => Model.Id = value; }

        public bool IsSelectionEnabled => Id != null || Customer != null;

        /// <summary>
        /// The list re-queries its commands and handles the selection change on every set, even
        /// when the value is unchanged.
        /// </summary>
        public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.RaiseCanExecuteChanged(); ParentViewModel?.SelectionChanged(); } }

        public string ItemName => Customer?.DisplayName;

        public string ItemDescription => CustomDescription;

        #endregion

        #region ILinkedItemViewModel

        /// <summary>
        /// ValidateNullValue makes the rule run for a null customer, which
        /// ValidateSelectedItemModel lets pass. UpdateItemInfo runs only when SetProperty reports a
        /// real change.
        /// </summary>
        [ActionRule(Action = nameof(ValidateSelectedItemModel), ErrorMessageCode = "v_CustomerIsAlreadyUsed",
            Order = 0, ValidateNullValue = true)]
        public CustomerShortDto Customer { get => Model.Customer; set { if (SetProperty(() => Customer, () => Model.Customer, Model, value)) UpdateItemInfo(); } }

        public string CustomerType => Customer?.CustomerType;

        public int Level => Model.Level;

        public long? ParentId => Model.ParentId;

        public long? RootId => Model.RootId;

        /// <summary>
        /// Parent Item Id
        /// </summary>
        public long? ItemId => ParentViewModel?.ParentViewModel?.Id;

        public bool IsParentItem
        {
            get => Model.IsParentItem;
            set => Model.IsParentItem = value;
        }

        /// <summary>
        /// The row is registered as edited only when the description actually changes.
        /// </summary>
        public string CustomDescription { get => Model.CustomDescription; set { if (SetProperty(() => CustomDescription, () => Model.CustomDescription, Model, value)) ParentViewModel?.AddOrRemoveEditedOrNewItem(this); } }

        public decimal? FinalCost => Model.FinalCost;

        /// <summary>
        /// The effective price is shown once a final cost has been worked out for the line.
        /// </summary>
        public bool ShowEffectivePrice => FinalCost.HasValue;

        public decimal? SelectedPriceLevelDiscount
        {
            get => Model.SelectedPriceLevelDiscount;
            set => Model.SelectedPriceLevelDiscount = value;
        }

        public decimal? SelectedPriceLevelSellingPrice
        {
            get => Model.SelectedPriceLevelSellingPrice;
            set => Model.SelectedPriceLevelSellingPrice = value;
        }

        public PriceLevelType SelectedPriceLevelType
        {
            get => Model.SelectedPriceLevelType;
            set => Model.SelectedPriceLevelType = value;
        }

        /// <summary>
        /// Code of the SelectedPriceLevelType
        /// </summary>
        public string PriceLevelCode
        {
            get => Model?.PriceLevelCode;
            set => Model.PriceLevelCode = value;
        }

        public bool IsInherited => Model.IsInherited;

        public string InheritedFromCustomerName => Model.InheritedFromCustomerName;

        /// <summary>
        /// Null unless the row is inherited and the source customer's name is non-empty.
        /// </summary>
        public string InheritedFromLabel => IsInherited && !string.IsNullOrEmpty(InheritedFromCustomerName)
            ? string.Format(OMS.Resources.Dictionary.l_InheritedFromFormat, InheritedFromCustomerName)
            : null;

        public bool IsPendingDuplicateCandidate => Model.IsPendingDuplicateCandidate;

        public bool HasUnresolvedPricing => Model.HasUnresolvedPricing;

        public string PricingStatus => Model.PricingStatus;

        #endregion

        #region ItemLinkedCustomerDto

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => _customers = value;
        }

        #endregion

        #region Methods

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // No ids are skipped here; duplicate picks are caught by the Customer validation rule
            // instead.
            var customers = await _customerService.SearchCustomersByName(filter);
           
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
                // The Customers setter raises no change notification, so the change is raised here
                // after the list is replaced.
                RaisePropertyChanged(() => Customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            return customers.Any();
        }

        /// <summary>
        /// Does nothing for a row that is not a parent item, because GetChilds returns an empty
        /// list then. Each child receives this row's Model.
        /// </summary>
        public void UpdateChildPriceLevels()
        {
            foreach (var child in GetChilds())
            {
                child.UpdatePriceSettings(Model);
            }
        }

        /// <summary>
        /// Price settings of both models are matched by position, so this row's list needs at least
        /// as many entries as the source's. Custom levels take the source's selling price, percent
        /// and price base, and every level takes its discount.
        /// </summary>
        public void UpdatePriceSettings(ItemLinkedCustomerDto model)
        {
            SelectedPriceLevelType = model.SelectedPriceLevelType;
            SelectedPriceLevelDiscount = model.SelectedPriceLevelDiscount;
            PriceLevelCode = model.PriceLevelCode;

            for (var i = 0; i < model.PriceSettings.Count; i++)
            {
                if (Model.PriceSettings[i].PriceLevelType == PriceLevelType.PriceLevelCustom)
                {
                    Model.PriceSettings[i].SellingPrice = model.PriceSettings[i].SellingPrice;
                    Model.PriceSettings[i].Percent = model.PriceSettings[i].Percent;
                    Model.PriceSettings[i].PriceBase = model.PriceSettings[i].PriceBase;
                }

                // Runs after the custom copy, so a selected custom level yields the price just
                // copied. Example: if the source selects PriceLevelCustom at position 3, entry 3
                // first takes the source's price and then becomes the selling price.
                if (model.SelectedPriceLevelType == Model.PriceSettings[i].PriceLevelType)
                {
                    SelectedPriceLevelSellingPrice = Model.PriceSettings[i].SellingPrice;
                }

                Model.PriceSettings[i].Discount = model.PriceSettings[i].Discount;
            }

            ParentViewModel.AddOrRemoveEditedOrNewItem(this);
            // The price setters write Model directly without notifying, so all bindings are
            // refreshed here at once.
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Returns all Dependant Children
        /// </summary>
        public IList<ICustomerLinkedItemViewModel<ItemLinkedCustomerDto>> GetChilds()
        {
            if (!IsParentItem)
                return new List<ICustomerLinkedItemViewModel<ItemLinkedCustomerDto>>();

            // A child is any row in the list whose ParentIds contain this row's CustomerId; rows
            // with null ParentIds are skipped.
            return ParentViewModel.Items
                .Where(x => x.Model.ParentIds != null && x.Model.ParentIds.Contains(Model.CustomerId))
                .Cast<ICustomerLinkedItemViewModel<ItemLinkedCustomerDto>>()
                .ToList();
        }

        private void UpdateItemInfo()
        {
            RaisePropertyChanged(() => IsSelectionEnabled);
            // A null customer makes the row a non-parent.
            IsParentItem = Customer?.IsParent ?? false;

            // A new customer clears ParentIds, so the row is no longer a child of any parent row.
            Model.ParentIds = new List<long>();

            // Average cost and item cost, with their Uom variants, all start at the item's
            // AvgCost.
            Model.AvgCost = Model.AvgCostInUom = ParentViewModel.ParentViewModel.AvgCost;
            Model.ItemCost = Model.ItemCostInUom = ParentViewModel.ParentViewModel.AvgCost;
            RaisePropertyChanged(() => CanModify);

            // Price Settings
            SelectedPriceLevelType = PriceLevelType.PriceLevelA;

            // Only the item's price levels without a WarehouseId are copied, each through
            // GetModel.
            Model.PriceSettings = ParentViewModel.ParentViewModel.ItemPriceLevels
                .Where(x => x.WarehouseId == null).Select(x => x.GetModel()).ToList();

            // This will remove the unwanted ID for Price Level for new CustomerLinkedItem
            foreach (var item in Model.PriceSettings)
            {
                item.Id = null;
            }

            // Throws if the item has no price level A among the copied ones.
            SelectedPriceLevelSellingPrice =
                Model.PriceSettings.First(x => x.PriceLevelType == SelectedPriceLevelType).SellingPrice;

            // The "CP" custom level is added after the level A price lookup and carries the item's
            // model Id but no selling price.
            var customCustomerModelCostPrice = new ItemPriceLevelDto
            {
                PriceLevelType = PriceLevelType.PriceLevelCustom,
                PriceLevelCode = "CP",
                ItemId = ParentViewModel.ParentViewModel.Model.Id
            };
            Model.PriceSettings.Add(customCustomerModelCostPrice);
            // Looked up in the list that now includes "CP"; with level A selected this yields
            // level A's code.
            PriceLevelCode = FindPriceLevelCode(SelectedPriceLevelType);

            // Save the Linked Customer so we can set it is NEW
            ParentViewModel.AddOrRemoveEditedOrNewItem(this);


            // Re-runs the duplicate rule for the new customer before the bindings and the
            // outermost parent's commands are refreshed.
            Validate(() => Customer);
            RaisePropertyChanged(() => Customer);
            RaisePropertyChanged(() => FinalCost);
            RaisePropertyChanged(() => ShowEffectivePrice);
            // Climbs from the row through the list and the item to the item's own parent, so that
            // view re-checks its commands.
            ParentViewModel.ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
        }

        private bool ValidateSelectedItemModel()
        {
            // Passes when there is no customer id, no list, or no other row holding the same
            // customer id. Two rows that both hold customer 5 each see the other, so both fail
            // with v_CustomerIsAlreadyUsed.
            return Customer?.Id == null || ParentViewModel?.Items == null ||
                   !ParentViewModel.Items.Where(x => x.Customer != null)
                       .Any(x => x.Customer?.Id == Customer?.Id && x != this);
        }

        #endregion

        #region Interface Methods

        public void SendAddOrRemoveEditedOrNewItem(ICustomerLinkedItemViewModel<ItemLinkedCustomerDto> item)
        {
            // Only rows of this concrete type are forwarded; other implementations are ignored.
            if (item is ItemLinkedCustomerViewModel linkedCustomer)
                ParentViewModel.AddOrRemoveEditedOrNewItem(linkedCustomer);
        }

        #endregion

        #region Commands

        public DelegateCommand ViewItemPriceHistoryCommand =>
            GetCommand(() => ViewItemPriceHistoryCommand, ViewItemPriceHistory, CanViewItemPriceHistory);

        private void ViewItemPriceHistory()
        {
            // Passes this row's own Model.Id to the list.
            ParentViewModel.ViewItemPriceHistory(Model.Id);
        }

        /// <summary>
        /// The code of the price level of the given type in the row's price settings, or null when
        /// the settings hold no level of that type.
        /// </summary>
        private string FindPriceLevelCode(PriceLevelType priceLevelType)
        {
            return Model.PriceSettings?.FirstOrDefault(x => x.PriceLevelType == priceLevelType)?.PriceLevelCode;
        }

        /// <summary>
        /// The command is enabled once the row can reach an item that has an Id.
        /// </summary>
        private bool CanViewItemPriceHistory() =>
            ItemId != null;

        #endregion
    }
}
