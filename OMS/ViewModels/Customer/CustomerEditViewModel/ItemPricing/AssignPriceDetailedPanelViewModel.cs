/*
 * Drives a side panel that applies one pricing change to many customer-linked items at once.
 * InitData merges the passed list of item view models into Items without duplicates. It also reads
 * whether the company prices by markup or margin, and loads the price levels offered in the two
 * pickers. Save walks the selected items and, by AssignCustomerItemsPriceActionType, either points
 * each at an existing price level or fills its Custom level, then optionally writes a discount
 * onto one level; parent items pass the same change on to their children. Items whose price
 * settings are not yet ready are skipped and reported in one warning, and the panel then closes.
 */
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Providers;
using OMS.Domain.Models.Customer.AssignPrice;
using OMS.Models.Shared.Dictionaries;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.ItemCustomer;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing
{
    /// <summary>
    /// TViewModel is the row type held in Items; the pricing helpers take the wider
    /// ICustomerLinkedItemViewModel&lt;TModel&gt; so they also accept the children returned by
    /// GetChilds.
    /// </summary>
    public class AssignPriceDetailedPanelViewModel<TViewModel, TModel> : DetailedPanelViewModel<AssignCustomerItemsPriceModel>
        where TViewModel : ICustomerLinkedItemViewModel<TModel> where TModel : OMS.Models.Shared.CustomerItem.ICustomerLinkedItem
    {
        #region Private Fields

        private ObservableRangeCollection<TViewModel> _items;

        /// <summary>
        /// Read in InitData to choose markup or margin for all percent math in this panel.
        /// </summary>
        private readonly CompanySettingsProvider
            _companySettingsProvider;

        private readonly PriceLevelService _priceLevelService;
        /// <summary>
        /// Shows the single warning at the end of Save when any item was skipped.
        /// </summary>
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Read by AssignCustomPrice to store PriceBase.Fixed on the Custom level instead of the
        /// chosen base.
        /// </summary>
        private bool _saveAsFixed;
        private IList<PriceLevelDto> _assignPriceLevelTypes;
        private IList<PriceLevelDto> _discountPriceLevelTypes;
        #endregion Private Fields

        #region Constructors

        public AssignPriceDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger,
            NavigationManager navigationManager, CompanySettingsProvider companySettingsProvider,
            PriceLevelService priceLevelService, MessageDialog messageDialog) : base(validationManager,
            viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
            _priceLevelService = priceLevelService;
            _messageDialog = messageDialog;
        }

        #endregion Constructors

        #region Commands 

        public DelegateCommand DeleteItemsCommand => GetCommand(() => DeleteItemsCommand, DeleteItems);

        #endregion Commands 

        #region Properties

        /// <summary>
        /// Levels offered for the assign-level action; InitData leaves PriceLevelCustom out because
        /// that level is filled through the custom-price action.
        /// </summary>
        public IList<PriceLevelDto> AssignPriceLevelTypes
        {
            get => _assignPriceLevelTypes;
            set
            {
                _assignPriceLevelTypes = value;
                RaisePropertyChanged(() => AssignPriceLevelTypes);
            }
        }

        /// <summary>
        /// All used levels, Custom included, so a discount can also target the Custom level.
        /// </summary>
        public IList<PriceLevelDto> DiscountPriceLevelTypes
        {
            get => _discountPriceLevelTypes;
            set
            {
                _discountPriceLevelTypes = value;
                RaisePropertyChanged(() => DiscountPriceLevelTypes);
            }
        }

        /// <summary>
        /// Save acts only on AssignPriceLevel and AssignCustomPrice here; whether a discount is
        /// also written is decided separately by IsAddDiscount.
        /// </summary>
        public AssignCustomerItemsPriceActionType AssignCustomerItemsPriceActionType
        {
            get => Model.AssignCustomerItemsPriceActionType;
            set
            {
                Model.AssignCustomerItemsPriceActionType = value;
                RaisePropertyChanged(() => AssignCustomerItemsPriceActionType);
            }
        }

        public PriceLevelType AssignPriceLevelType
        {
            get => Model.AssignPriceLevelType;
            set
            {
                Model.AssignPriceLevelType = value;
                RaisePropertyChanged(() => AssignPriceLevelType);
            }
        }

        /// <summary>
        /// Holds a selling price when AssignCustomerPriceType is Value and a percent otherwise;
        /// AssignCustomPrice reads it either way.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsDisableCustomPriceValidation))]
        public decimal? AssignCustomSellingPrice
        {
            get => Model.AssignCustomSellingPrice;
            set => SetProperty(() => AssignCustomSellingPrice, () => Model.AssignCustomSellingPrice, Model, value);
        }

        /// <summary>
        /// Value makes AssignCustomSellingPrice a price from which the percent is derived; any
        /// other type treats it as the percent and derives the price.
        /// </summary>
        public DiscountType AssignCustomerPriceType
        {
            get => Model.AssignCustomerPriceType;
            set
            {
                Model.AssignCustomerPriceType = value;
                RaisePropertyChanged(() => AssignCustomerPriceType);
            }
        }

        /// <summary>
        /// Cost used to derive price or percent; also stored on the Custom level unless SaveAsFixed
        /// is set.
        /// </summary>
        public PriceBase AssignCustomerPriceBase
        {
            get => Model.AssignCustomerPriceBase;
            set
            {
                Model.AssignCustomerPriceBase = value;
                RaisePropertyChanged(() => AssignCustomerPriceBase);
            }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsDisableDiscountValidation))]
        public decimal? DiscountValue
        {
            get => Model.DiscountValue;
            set => SetProperty(() => DiscountValue, () => Model.DiscountValue, Model, value);
        }

        public PriceLevelType DiscountPriceLevelType
        {
            get => Model.DiscountPriceLevelType;
            set
            {
                Model.DiscountPriceLevelType = value;
                RaisePropertyChanged(() => DiscountPriceLevelType);
            }
        }

        public bool IsAddDiscount
        {
            get => Model.IsAddDiscount;
            set
            {
                Model.IsAddDiscount = value;
                RaisePropertyChanged(() => IsAddDiscount);
            }
        }

        /// <summary>
        /// Named by the RequiredRule on DiscountValue; true while no discount is requested.
        /// </summary>
        public bool IsDisableDiscountValidation => !IsAddDiscount;

        /// <summary>
        /// True for every action other than AssignCustomPrice; named by the RequiredRule on
        /// AssignCustomSellingPrice.
        /// </summary>
        public bool IsDisableCustomPriceValidation => AssignCustomerItemsPriceActionType != AssignCustomerItemsPriceActionType.AssignCustomPrice;

        public ObservableRangeCollection<TViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Set only in InitData from the company setting and passed to CustomerPriceHelper in both
        /// recalculations; it and PercentHeader have plain setters, so InitData raises their change
        /// notices itself.
        /// </summary>
        public bool IsMarkupMode { get; set; }

        public string PercentHeader { get; set; }

        public bool SaveAsFixed
        {
            get => _saveAsFixed;
            set
            {
                _saveAsFixed = value;
                RaisePropertyChanged(() => SaveAsFixed);
            }
        }
        #endregion Properties

        #region Methods

        protected override async Task InitData(object param)
        {
            // Items survives between calls, so passing more items later adds to the existing list.
            if (Items == null)
            {
                Items = new ObservableRangeCollection<TViewModel>();
            }

            List<TViewModel> newItems = new List<TViewModel>();

            // Any other param type adds nothing, but settings and price levels are still loaded
            // below.
            if (param is List<TViewModel> selectedItems)
            {
                foreach (TViewModel item in selectedItems)
                {
                    // Contains skips view models already in Items, so reopening with the same
                    // selection does not list them twice.
                    if (!Items.Contains(item))
                    {
                        newItems.Add(item);
                    }
                }

                Items.AddRange(newItems);
            }

            var settings = await _companySettingsProvider.Get();
            PercentHeader = settings.UseMarkupForSellingPrice ? Resources.Dictionary.m_Markup : Resources.Dictionary.m_Margin;
            IsMarkupMode = settings.UseMarkupForSellingPrice;
            RaisePropertyChanged(() => IsMarkupMode);
            RaisePropertyChanged(() => PercentHeader);

            var priceLevels = await _priceLevelService.GetUsedPriceLevelsAsync();
            AssignPriceLevelTypes = priceLevels.Where(x => x.Type != PriceLevelType.PriceLevelCustom).ToList();
            DiscountPriceLevelTypes = priceLevels.ToList();

            // Both required rules are evaluated against the current values as soon as the data is
            // loaded.
            Validate(() => DiscountValue);
            Validate(() => AssignCustomSellingPrice);
        }

        /// <summary>
        /// Restores the defaults: assign-level action, no level chosen, Percentage on a Fixed base,
        /// no discount, not saved as fixed. Items gets a new collection rather than being cleared,
        /// so its setter raises the change.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Items = new ObservableRangeCollection<TViewModel>();

            AssignCustomerItemsPriceActionType = AssignCustomerItemsPriceActionType.AssignPriceLevel;
            AssignPriceLevelType = PriceLevelType.None;
            AssignCustomSellingPrice = null;
            AssignCustomerPriceType = DiscountType.Percentage;
            AssignCustomerPriceBase = PriceBase.Fixed;
            IsAddDiscount = false;
            DiscountValue = null;
            DiscountPriceLevelType = PriceLevelType.None;
            SaveAsFixed = false;
        }

        /// <summary>
        /// Save calls this at its end, so every save also runs ClearData after the base close.
        /// </summary>
        protected override void ClosePanel()
        {
            base.ClosePanel();

            ClearData();
        }

        protected override Task Save()
        {
            // Set by either readiness check whenever an item or child is passed over; read once
            // after all three steps to show a single warning.
            var skippedNotReady = false;
            bool IsReady(TViewModel candidate)
            {
                if (candidate.IsPriceSettingsReady)
                    return true;
                skippedNotReady = true;
                return false;
            }

            // Same check as IsReady but typed to the interface so it can filter GetChilds; Where
            // runs it lazily, so the flag is set while the inner foreach enumerates.
            bool IsChildReady(ICustomerLinkedItemViewModel<TModel> candidate)
            {
                if (candidate.IsPriceSettingsReady)
                    return true;
                skippedNotReady = true;
                return false;
            }

            Wait(true);

            // Only one of the first two blocks can run, as each tests a different value of the
            // same property; the discount block below runs in addition.
            if (AssignCustomerItemsPriceActionType == AssignCustomerItemsPriceActionType.AssignPriceLevel)
            {
                // ToList snapshots the selection before any item is changed. A parent that is not
                // ready is skipped together with all its children; ready children of a ready
                // parent are each handled, and not-ready ones set the flag.
                foreach (var item in Items.Where(x => x.Selected).ToList())
                {
                    if (IsReady(item))
                    { 
                        AssignPriceLevel(item);

                        if (item.IsParentItem)
                        {
                            foreach (var child in item.GetChilds().Where(IsChildReady))
                            {
                                AssignPriceLevel(child);
                            }
                        }
                    }
                }
            }

            if (AssignCustomerItemsPriceActionType == AssignCustomerItemsPriceActionType.AssignCustomPrice)
            {
                foreach (var item in Items.Where(x => x.Selected).ToList())
                {
                    if (IsReady(item))
                    {
                        AssignCustomPrice(item);

                        if (item.IsParentItem)
                        {
                            foreach (var child in item.GetChilds().Where(IsChildReady))
                            {
                                AssignCustomPrice(child);
                            }
                        }
                    }
                }
            }

            // Runs after the assignment steps, so when the discount level equals an item's newly
            // selected level, ApplyDiscount overwrites the discount that AssignPriceLevel or
            // AssignCustomPrice just set.
            if (IsAddDiscount)
            {
                foreach (var item in Items.Where(x => x.Selected).ToList())
                {
                    if (IsReady(item))
                    {
                        ApplyDiscount(item);

                        if (item.IsParentItem)
                        {
                            foreach (var child in item.GetChilds().Where(IsChildReady))
                            {
                                ApplyDiscount(child);
                            }
                        }
                    }
                }
            }
            Wait(false);
            // One warning covers all skipped items across the three steps; the panel closes
            // whether or not anything was skipped.
            if (skippedNotReady)
                _messageDialog.Show(Resources.Dictionary.m_ItemPricingStillLoading, MessageType.Warning, MessageBoxButton.OK);
            ClosePanel();
            return Task.CompletedTask;
        }

        private void DeleteItems()
        {
            if (Items == null)
            {
                return;
            }

            // Copied to a list first because items are removed from Items inside the loop.
            // Selected is cleared before removal, so a removed view model carries no selection if
            // it is passed in again.
            var itemsForDelete = Items.Where(x => x.Selected).ToList();

            if (itemsForDelete.Any())
            {
                foreach (var item in itemsForDelete)
                {
                    item.Selected = false;
                    Items.Remove(item);
                }
            }
        }

        /// <summary>
        /// Picks the cost named by priceBase, using the unit-of-measure value when the item has a
        /// UnitOfMeasure; for example ItemCost with a unit set reads ItemCostInUom. The result
        /// comes from CustomerPriceHelper.CalculateRate with the percent read as markup or margin
        /// per IsMarkupMode.
        /// </summary>
        private decimal RecalculateSellingPrice(ICustomerLinkedItemViewModel<TModel> item, PriceBase priceBase,
            decimal sellingPrice, decimal percent)
        {
            decimal? cost = null;

            if (priceBase == PriceBase.AverageCost)
            {
                cost = item.Model.UnitOfMeasure == null ? item.Model.AvgCost : item.Model.AvgCostInUom;
            }

            if (priceBase == PriceBase.ItemCost)
            {
                cost = item.Model.UnitOfMeasure == null ? item.Model.ItemCost : item.Model.ItemCostInUom;
            }

            if (priceBase == PriceBase.ListCost)
            {
                cost = item.Model.UnitOfMeasure == null ? item.Model.ListCost : item.Model.ListCostInUom;
            }

            // A null cost, from PriceBase.Fixed or a missing value, leaves the given selling price
            // unchanged.
            if (cost.HasValue)
            {
                return CustomerPriceHelper.CalculateRate(cost, percent, IsMarkupMode);
            }

            return sellingPrice;
        }

        private decimal RecalculatePercent(ICustomerLinkedItemViewModel<TModel> item, PriceBase priceBase,
            decimal sellingPrice)
        {
            // The guard checks the base costs, not the unit-of-measure ones: ItemCost for an
            // ItemCost base, AvgCost for every other base. A zero there gives a zero percent
            // without calling the helper.
            if ((priceBase == PriceBase.ItemCost && item.Model.ItemCost == decimal.Zero) ||
                (priceBase != PriceBase.ItemCost && item.Model.AvgCost == decimal.Zero))
            {
                return decimal.Zero;
            }

            decimal? cost = null;

            if (priceBase == PriceBase.ItemCost)
            {
                cost = item.Model.UnitOfMeasure == null ? item.Model.ItemCost : item.Model.ItemCostInUom;
            }

            if (priceBase == PriceBase.AverageCost)
            {
                cost = item.Model.UnitOfMeasure == null ? item.Model.AvgCost : item.Model.AvgCostInUom;
            }

            // PriceBase.Fixed (fixed pricing) derives the percent from average cost, the same as
            // AverageCost.
            if (priceBase == PriceBase.Fixed)
            {
                cost = item.Model.UnitOfMeasure == null ? item.Model.AvgCost : item.Model.AvgCostInUom;
            }

            // ListCost matches no branch above, so with a nonzero AvgCost it still ends with cost
            // null and a zero percent.
            if (cost.HasValue)
            {
                return CustomerPriceHelper.CalculatePercentByRate(sellingPrice, cost.Value, IsMarkupMode);
            }
            return decimal.Zero;
        }

        private void ApplyDiscount(ICustomerLinkedItemViewModel<TModel> item)
        {
            // Only the level chosen in DiscountPriceLevelType is touched; an item without that
            // level, or without PriceSettings, is left as it is.
            var priceLevel = item.Model.PriceSettings?.FirstOrDefault(x => x.PriceLevelType == DiscountPriceLevelType); 

            if (priceLevel == null)
            {
                return;
            }

            // A null DiscountValue is copied as is.
            priceLevel.Discount = DiscountValue;

            // The item's shown discount mirrors the level only when that level is the one
            // currently selected on the item.
            if (item.SelectedPriceLevelType == DiscountPriceLevelType)
            {
                item.SelectedPriceLevelDiscount = priceLevel.Discount;
            }

            // Reports the changed item through SendAddOrRemoveEditedOrNewItem, as each action does
            // after changing an item.
            item.SendAddOrRemoveEditedOrNewItem(item);
        }

        private void AssignPriceLevel(ICustomerLinkedItemViewModel<TModel> item)
        {
            var priceLevel = item.Model.PriceSettings?.FirstOrDefault(x => x.PriceLevelType == AssignPriceLevelType);

            if (priceLevel == null)
            {
                return;
            }

            item.SelectedPriceLevelType = AssignPriceLevelType;
            // Explicit values win over effective ones: a level with Discount null and
            // EffectiveDiscount 5 shows 5.
            item.SelectedPriceLevelDiscount = priceLevel.Discount ?? priceLevel.EffectiveDiscount;
            item.SelectedPriceLevelSellingPrice = priceLevel.SellingPrice ?? priceLevel.EffectiveSellingPrice;
            item.SendAddOrRemoveEditedOrNewItem(item);
        }

        private void AssignCustomPrice(ICustomerLinkedItemViewModel<TModel> item)
        {
            // Like the other two actions, an item without PriceSettings or without a Custom entry
            // is skipped and keeps its current level.
            var priceLevel = item.Model.PriceSettings?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelCustom);

            if (priceLevel == null)
            {
                return;
            }

            item.SelectedPriceLevelType = PriceLevelType.PriceLevelCustom;

            // Save-as-fixed stores PriceBase.Fixed so the price is not tied to a cost, but the
            // percent and price below are still computed from AssignCustomerPriceBase.
            if (_saveAsFixed)
            {
                priceLevel.PriceBase = PriceBase.Fixed;
            }
            else
                priceLevel.PriceBase = AssignCustomerPriceBase;

            // Value: a parent item gets neither price nor percent here, only the Custom type, base
            // and discount; its children, handled by Save, each get the price.
            if (AssignCustomerPriceType == DiscountType.Value)
            {
                if (!item.IsParentItem)
                {
                    item.SelectedPriceLevelSellingPrice = priceLevel.SellingPrice = AssignCustomSellingPrice;
                    priceLevel.Percent = RecalculatePercent(item, AssignCustomerPriceBase, (decimal) AssignCustomSellingPrice);
                }
            }
            else
            {
                // Percentage: the entered number is stored as Percent and the price is derived
                // from it. With a Fixed base no cost is read, so the level's existing SellingPrice
                // is kept, or becomes 0 when it was null.
                priceLevel.Percent = (decimal)AssignCustomSellingPrice;
                item.SelectedPriceLevelSellingPrice = priceLevel.SellingPrice = RecalculateSellingPrice(item, AssignCustomerPriceBase,
                    priceLevel.SellingPrice ?? 0, priceLevel.Percent ?? 0);
            }

            // The shown discount is taken from the Custom level's own Discount, which may be null.
            item.SelectedPriceLevelDiscount = priceLevel.Discount;
            item.SendAddOrRemoveEditedOrNewItem(item);
        }

        #endregion Methods
    }
}
