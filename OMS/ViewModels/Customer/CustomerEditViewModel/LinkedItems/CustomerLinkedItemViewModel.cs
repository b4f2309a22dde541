/*
 * A view model for one row in a customer's linked-items list, wrapping a CustomerLinkedItemModel
 * and exposing its fields for binding. Choosing an item through SelectedItem starts an
 * asynchronous refresh that fills the description, department, costs, sales unit of measure,
 * selling price for the customer's price level and the item's price-level settings. It can also
 * load the item's parent items and have the owning list add them as rows. The row reaches the
 * owning list through a weak reference to report edits and selection changes, to find sibling rows
 * and to check for duplicate items. A parent row pushes its price settings down to its child rows
 * through UpdateChildPriceLevels and UpdatePriceSettings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Managers;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.ItemCustomer;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.LinkedItems
{
    public partial class CustomerLinkedItemViewModel : EditViewModel<CustomerLinkedItemModel>, ICustomerLinkedItemViewModel<CustomerLinkedItemModel>
    {
        /// <summary>
        /// Services used by the item search and by the refresh in UpdateItemInfoInternal; the
        /// unit-of-measure manager converts costs into the item's sales unit.
        /// </summary>
        private readonly ItemService _itemService;
        private readonly PriceLevelService _priceLevelService;
        private readonly ItemPriceLevelService _itemPriceLevelService;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;

        public CustomerLinkedItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            ItemService itemService,
            NavigationManager navigationManager,
            PriceLevelService priceLevelService,
            ItemPriceLevelService itemPriceLevelService,
            UnitOfMeasureManager unitOfMeasureManager) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _priceLevelService = priceLevelService;
            _itemPriceLevelService = itemPriceLevelService;
            _unitOfMeasureManager = unitOfMeasureManager;
        }

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);

        /// <summary>
        /// CanViewItemPriceHistory returns true, so this command is always enabled.
        /// </summary>
        public DelegateCommand ViewItemPriceHistoryCommand => GetCommand(() => ViewItemPriceHistoryCommand, ViewItemPriceHistory, CanViewItemPriceHistory);

        #endregion

        #region Properties

        public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }

        private bool _selected;
        /// <summary>
        /// The parent list is told to re-check its commands and handle the selection change on
        /// every set, because the result of SetProperty is ignored here.
        /// </summary>
        public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.RaiseCanExecuteChanged(); ParentViewModel?.SelectionChanged(); } }

        /// <summary>
        /// The getter yields null while no parent is assigned, but most methods below dereference
        /// ParentViewModel directly, so it must be set before an item is selected or edited.
        /// </summary>
        private WeakReferenceEx<CustomerLinkedItemsListViewModel> _parentViewModel;
        public CustomerLinkedItemsListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CustomerLinkedItemsListViewModel>(value);
        }

        public bool IsSelectionEnabled => Id.HasValue || SelectedItem != null;
        /// <summary>
        /// Modification is blocked while IsPriceSettingsReady is false, which ApplyParent sets and
        /// UpdateItemInfo resets in its finally block.
        /// </summary>
        public bool CanModify => (Id.HasValue || SelectedItem != null) && IsPriceSettingsReady;
        private bool _isPriceSettingsReady = true;
        public bool IsPriceSettingsReady { get => _isPriceSettingsReady; set => _isPriceSettingsReady = value; }

        private SellingItemModel _selectedItem;
        /// <summary>
        /// Fails with v_ItemAlreadyUsed when another row already holds the chosen item;
        /// ValidateNullValue makes the rule run for a null selection too.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateSelectedItemModel), ErrorMessageCode = "v_ItemAlreadyUsed", ValidateNullValue = true)]
        public SellingItemModel SelectedItem { get => _selectedItem; set { if (SetProperty(() => SelectedItem, ref _selectedItem, value)) UpdateItemInfo().Forget(); } }

        private ObservableRangeCollection<SellingItemModel> _items;
        /// <summary>
        /// Picker source filled by SearchItemsByName, replaced on the first page and appended to on
        /// later pages.
        /// </summary>
        public ObservableRangeCollection<SellingItemModel> Items { get => _items; set => _items = value; }

        public string ItemName { get => Model.ItemName; set => Model.ItemName = value; }

        public int Level => Model.Level;

        public long? ParentId => Model.ParentId;

        public long? RootId => Model.RootId;

        public bool IsParentItem { get => Model.IsParentItem; set => Model.IsParentItem = value; }

        public decimal? FinalCost => Model.FinalCost;

        public string ItemDescription { get => Model.ItemDescription; set => Model.ItemDescription = value; }

        /// <summary>
        /// Every change to the custom description reports the row to the list as edited.
        /// </summary>
        public string CustomDescription { get => Model.CustomDescription; set { Model.CustomDescription = value; ParentViewModel?.AddOrRemoveEditedOrNewItem(this); } }

        public bool Restricted => Model.Restricted;

        public UnitOfMeasureDto UnitOfMeasure { get => Model.UnitOfMeasure; set => Model.UnitOfMeasure = value; }

        public decimal? SelectedPriceLevelDiscount { get => Model.SelectedPriceLevelDiscount; set => Model.SelectedPriceLevelDiscount = value; }

        public decimal? SelectedPriceLevelSellingPrice { get => Model.SelectedPriceLevelSellingPrice; set => Model.SelectedPriceLevelSellingPrice = value; }

        public PriceLevelType SelectedPriceLevelType { get => Model.SelectedPriceLevelType; set => Model.SelectedPriceLevelType = value; }

        /// <summary>
        /// The getter tolerates a null Model, but the setter does not.
        /// </summary>
        public string PriceLevelCode { get => Model?.PriceLevelCode; set => Model.PriceLevelCode = value; }

        public string DepartmentName { get => Model.DepartmentName; set => Model.DepartmentName = value; }

        public bool IsUnAssignedItem => Model.IsUnAssignedItem;

        public bool IsInherited => Model.IsInherited;

        public string InheritedFromCustomerName => Model.InheritedFromCustomerName;

        public string InheritedFromLabel
        {
            get
            {
                // No label for rows that are not inherited or whose source customer name is
                // missing; otherwise the name is placed into the resource format string.
                if (!IsInherited || string.IsNullOrEmpty(InheritedFromCustomerName))
                {
                    return null;
                }

                return string.Format(Resources.Dictionary.l_InheritedFromFormat, InheritedFromCustomerName);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies this row's price settings into every child row found by GetChilds.
        /// </summary>
        public void UpdateChildPriceLevels()
        {
            foreach (var child in GetChilds())
            {
                child.UpdatePriceSettings(Model);
            }
        }

        /// <summary>
        /// Children are list rows whose ParentIds contain this row's ItemId; for example, a row
        /// with ItemId 7 finds a row whose ParentIds are [3, 7]. A row that is not a parent returns
        /// an empty list without touching the list.
        /// </summary>
        public IList<ICustomerLinkedItemViewModel<CustomerLinkedItemModel>> GetChilds()
        {
            if (!IsParentItem)
            {
                return new List<ICustomerLinkedItemViewModel<CustomerLinkedItemModel>>();
            }

            return ParentViewModel.Items
                .Where(x => x.Model.ParentIds != null && x.Model.ParentIds.Contains(Model.ItemId))
                .Cast<ICustomerLinkedItemViewModel<CustomerLinkedItemModel>>()
                .ToList();
        }

        public void UpdatePriceSettings(CustomerLinkedItemModel model)
        {
            SelectedPriceLevelType = model.SelectedPriceLevelType;
            SelectedPriceLevelDiscount = model.SelectedPriceLevelDiscount;
            PriceLevelCode = model.PriceLevelCode;

            // Entries are matched by index, so Model.PriceSettings must hold at least as many
            // entries as the source, in the same order.
            for (var i = 0; i < model.PriceSettings.Count; i++)
            {
                // Only the custom price level entry takes the source's selling price, percent and
                // price base; other levels keep their own values.
                if (Model.PriceSettings[i].PriceLevelType == PriceLevelType.PriceLevelCustom)
                {
                    Model.PriceSettings[i].SellingPrice = model.PriceSettings[i].SellingPrice;
                    Model.PriceSettings[i].Percent = model.PriceSettings[i].Percent;
                    Model.PriceSettings[i].PriceBase = model.PriceSettings[i].PriceBase;
                }

                // The selected selling price is copied whenever some entry has the source's
                // selected price level type.
                if (model.SelectedPriceLevelType == Model.PriceSettings[i].PriceLevelType)
                {
                    SelectedPriceLevelSellingPrice = model.SelectedPriceLevelSellingPrice;
                }

                // Discounts are copied for every entry, whatever its level type.
                Model.PriceSettings[i].Discount = model.PriceSettings[i].Discount;
            }

            // Reports the row as edited and refreshes all bindings, since several model fields
            // changed without notification.
            ParentViewModel.AddOrRemoveEditedOrNewItem(this);
            RaisePropertiesChanged();
        }

        public async Task ApplyParent(SellingItemModel parentModel)
        {
            // Writing the backing field skips the SelectedItem setter, so no unawaited refresh
            // starts; the awaited refresh below runs instead, without loading this item's own
            // parents.
            _selectedItem = parentModel;
            IsPriceSettingsReady = false;
            await UpdateItemInfo(false);
        }

        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            // Assembly items are included in the search results.
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take) { IncludeAssemblyItems = true });

            // Skip of zero marks a new search, so the collection is replaced and the binding
            // notified; later pages are appended to the existing collection.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
                RaisePropertyChanged(() => Items);
            }
            else
            {
                Items.AddRange(items);
            }

            // True when the page returned any items.
            return items.Any();
        }

        /// <summary>
        /// The code of the price level of the given type in the item's price settings, or null when
        /// the settings hold no level of that type.
        /// </summary>
        private string FindPriceLevelCode(PriceLevelType priceLevelType)
        {
            return Model.PriceSettings?.FirstOrDefault(x => x.PriceLevelType == priceLevelType)?.PriceLevelCode;
        }

        private void ViewItemPriceHistory()
        {
            ParentViewModel.ViewItemPriceHistory(Model.ItemId);
        }

        private bool CanViewItemPriceHistory()
        {
            return true;
        }

        private bool ValidateSelectedItemModel()
        {
            // Valid when nothing with an id is selected, or when no other row with a positive
            // ItemId uses the same item; for example, selecting item 5 while another row has
            // ItemId 5 fails.
            return SelectedItem?.Id == null || !ParentViewModel.Items.Where(x => x.Model.ItemId > 0).Any(x => x.Model.ItemId == SelectedItem.Id && x != this);
        }

        private async Task UpdateItemInfo(bool checkParents = true)
        {
            try
            {
                await UpdateItemInfoInternal(checkParents);
            }
            finally
            {
                EnsureCustomPriceSettingsRow();
                IsPriceSettingsReady = true;
            }
        }

        private void EnsureCustomPriceSettingsRow()
        {
            Model.PriceSettings ??= new List<ItemPriceLevelDto>();
            // Adds a custom entry only when none exists, so the entry appended in
            // UpdateItemInfoInternal is not duplicated.
            if (Model.PriceSettings.All(x => x.PriceLevelType != PriceLevelType.PriceLevelCustom))
            {
                Model.PriceSettings.Add(new ItemPriceLevelDto { PriceLevelType = PriceLevelType.PriceLevelCustom, ItemId = SelectedItem?.Id });
            }
        }

        private async Task UpdateItemInfoInternal(bool checkParents)
        {
            // Notifies IsSelectionEnabled first, because it depends on SelectedItem, which has
            // just changed.
            RaisePropertyChanged(() => IsSelectionEnabled, false, true);

            ItemDescription = SelectedItem?.Description;
            DepartmentName = SelectedItem?.AdditionalInfo?.Department?.Name;
            // Clearing the selection zeroes ItemId and the costs and nulls the text fields.
            Model.ItemId = SelectedItem?.Id ?? default;
            ItemName = SelectedItem?.DisplayName;
            IsParentItem = SelectedItem?.IsParent ?? false;
            // A fresh list that the parent lookup below fills.
            Model.ParentIds = new List<long>();
            // Costs come from the AdditionalInfo already on the selected item, before it is
            // reloaded below; the in-unit copies start equal and may be converted later.
            Model.AvgCost = Model.AvgCostInUom = SelectedItem?.AdditionalInfo?.AvgCost ?? default;
            Model.ItemCost = Model.ItemCostInUom = SelectedItem?.AdditionalInfo?.AvgCost ?? default;

            // Filled from the loaded additional info below; stays null when no item is selected,
            // so the switch below then sets the selling price to null.
            SellingItemAdditionalInfoModel sellingItemPriceLevelModel = null;

            if (SelectedItem?.Id != null)
            {
                UnitOfMeasure = await _itemService.LoadSalesPriceUnitOfMeasure(SelectedItem.Id.Value);
            }
            else
            {
                UnitOfMeasure = null;
            }

            if (SelectedItem?.Id != null)
            {
                // The local copy keeps the reload attached to the item that was selected when it
                // started, even if SelectedItem changes during the await.
                var selectedItem = SelectedItem;
                var loadSellingItemsAdditionalInfoModel = new LoadSellingItemsAdditionalInfoModel();
                loadSellingItemsAdditionalInfoModel.Ids = new List<long> { SelectedItem.Id.GetValueOrDefault() };
                loadSellingItemsAdditionalInfoModel.UomType = UnitOfMeasureBusinessObjectType.PriceLevelA;
                loadSellingItemsAdditionalInfoModel.CustomerId = ParentViewModel.CustomerId;
                selectedItem.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(loadSellingItemsAdditionalInfoModel);
                sellingItemPriceLevelModel = selectedItem.AdditionalInfo;
            }

            if (UnitOfMeasure != null)
            {
                // Converts the costs into the sales unit, falling back to the unconverted value
                // when the result is null.
                var recalculateItemRate = await _unitOfMeasureManager.RecalculateItemRate(Model.ItemCost, SelectedItem?.UnitOfMeasure, UnitOfMeasure, Model.ItemCost, Model.AvgCost, Model.ListCost,
                    null, null, null, null, null, null, null, null);
                Model.AvgCostInUom = recalculateItemRate.AvgCost ?? Model.AvgCost;
                Model.ItemCostInUom = recalculateItemRate.ItemCost ?? Model.ItemCost;
            }

            // Uses the customer's selected price level when it has an id; otherwise the type
            // defaults to price level A.
            if (ParentViewModel.ParentViewModel.SelectedPriceLevel?.Id != null)
            {
                SelectedPriceLevelType = await _priceLevelService.GetPriceLevelType(ParentViewModel.ParentViewModel.SelectedPriceLevel.Id.Value);
            }
            else
            {
                SelectedPriceLevelType = PriceLevelType.PriceLevelA;
            }

            // The custom level uses price A; a type not listed here leaves the selling price
            // unchanged.
            switch (SelectedPriceLevelType)
            {
                case PriceLevelType.PriceLevelA:
                    SelectedPriceLevelSellingPrice = sellingItemPriceLevelModel?.SalesPriceA;
                    break;
                case PriceLevelType.PriceLevelB:
                    SelectedPriceLevelSellingPrice = sellingItemPriceLevelModel?.SalesPriceB;
                    break;
                case PriceLevelType.PriceLevelC:
                    SelectedPriceLevelSellingPrice = sellingItemPriceLevelModel?.SalesPriceC;
                    break;
                case PriceLevelType.PriceLevelCustom:
                    SelectedPriceLevelSellingPrice = sellingItemPriceLevelModel?.SalesPriceA;
                    break;
            }

            if (SelectedItem?.Id != null)
            {
                // Loaded entries have their ids cleared before a custom entry with code CP is
                // appended.
                Model.PriceSettings = await _itemPriceLevelService.LoadByItemId(SelectedItem.Id.Value, false);
                foreach (var priceLevel in Model.PriceSettings)
                {
                    priceLevel.Id = null;
                }

                var itemPriceLevelModel = new ItemPriceLevelDto()
                {
                    PriceLevelType = PriceLevelType.PriceLevelCustom,
                    PriceLevelCode = "CP",
                    ItemId = SelectedItem.Id
                };

                Model.PriceSettings.Add(itemPriceLevelModel);
            }
            else
            {
                Model.PriceSettings = new List<ItemPriceLevelDto>();
            }

            // Looked up only after the settings are loaded; null when no entry has the selected
            // type.
            PriceLevelCode = FindPriceLevelCode(SelectedPriceLevelType);

            if (checkParents && SelectedItem?.Id != null)
            {
                var items = await _itemService.LoadParentItems(SelectedItem.Id.Value);

                // Parents are handled in Level order. Each parent row gets the ids collected so
                // far, minus its own id; for example, with parent 10 at level 1 and parent 20 at
                // level 2, row 10 gets [] and row 20 gets [10], while this row ends with [10, 20].
                foreach (var item in items.OrderBy(x => x.Level).ToList())
                {
                    Model.ParentIds.Add(item.Id.Value);

                    var addedParent = await ParentViewModel.AddParent(this, item);

                    addedParent.Model.ParentIds = Model.ParentIds.Where(x => x != addedParent.SelectedItem?.Id).ToList();
                }
            }

            // Reports the row, validates the selection against the duplicate rule, then notifies
            // SelectedItem.
            ParentViewModel.AddOrRemoveEditedOrNewItem(this);

            ((ValidationViewModel)this).Validate(() => SelectedItem);
            RaisePropertyChanged(() => SelectedItem, false, true);
        }

        public void SendAddOrRemoveEditedOrNewItem(ICustomerLinkedItemViewModel<CustomerLinkedItemModel> item)
        {
            // Only rows of this concrete type are forwarded to the list; any other implementation
            // is ignored.
            if (item is CustomerLinkedItemViewModel linkedItemViewModel)
            {
                ParentViewModel.AddOrRemoveEditedOrNewItem(linkedItemViewModel);
            }
        }

        #endregion
    }
}
