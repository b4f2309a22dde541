/*
 * Edits one line of an item shipping order that sits inside a parent order view model: the chosen
 * item, its quantities, cost, prices, unit of measure, notes and descriptions. Picking an item
 * through SetItem loads the item's extra info and price levels and fills in cost and unit. For a
 * group item, it instead replaces this line in the parent's Items with a header, one sub-line per
 * group member and a footer, all linked by a shared TempGroupId. Changing the unit sends the
 * line's values to the shipping order service for conversion and writes the converted values back.
 * ParentViewModel must be set before initialization or item selection, because both paths read the
 * parent's vendor, customer, flags and Items.
 */
using OMS.Domain;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.ItemShipping;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Notes;
using OMS.Navigation;
using OMS.Resources;

namespace OMS.ViewModels.ItemShippingOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Line view model whose fields mostly pass straight through to the ItemShippingOrderItemModel held
/// in Model, so edits land on the model the parent order saves.
/// </summary>
public class ItemShippingOrderItemViewModel(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationExplorer navigationExplorer,
    Messenger messenger,
    NavigationManager navigationManager,
    ItemService itemService,
    UnitOfMeasureService unitOfMeasureService,
    ItemShippingOrderService itemShippingOrderService,
    MessageDialog messageDialog,
    VendorItemsService vendorItemsService) : EditViewModel<ItemShippingOrderItemModel>(validationManager, viewParams,
    navigationManager, messenger)
{
    /// <summary>
    /// Last non-null unit this line had, so a switch from no unit to a unit can still convert from
    /// the unit used before.
    /// </summary>
    private OMS.UnitOfMeasure.Models.UnitOfMeasureDto _lastSelectedUnitOfMeasure;
    private readonly NavigationExplorer _navigationExplorer = navigationExplorer;

    /// <summary>
    /// The parent is held only through a WeakReferenceEx and read back through its Target in
    /// ParentViewModel.
    /// </summary>
    private WeakReferenceEx<ItemShippingOrderViewModel> _parentViewModel;
    private readonly ItemService _itemService = itemService;
    private readonly UnitOfMeasureService _unitOfMeasureService = unitOfMeasureService;
    private readonly ItemShippingOrderService _itemShippingOrderService = itemShippingOrderService;
    private readonly MessageDialog _messageDialog = messageDialog;
    private readonly VendorItemsService _vendorItemsService = vendorItemsService;

    private ObservableRangeCollection<PriceLevelRateViewModel> _priceLevelRates;
    private PriceLevelRateViewModel _selectedPriceLevelRate;
    private ObservableRangeCollection<SellingItemModel> _items;
    private ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureDto> _unitOfMeasures;
    private bool _canUseUnitsOfMeasure;
    private bool _isEmptyItem;

    /// <summary>
    /// Passed as IncludeGroups when searching items, so setting it to false keeps group items out
    /// of the search results.
    /// </summary>
    public bool SearchGroups { get; set; } = true;

    public DelegateCommand AddNewItemOrderCommand
    {
        get
        {
            // The command passes the text typed into the item box to AddNewItem, which selects the
            // first matching item.
            return GetCommand(() => AddNewItemOrderCommand, (string value) => AddNewItem(value));
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
    {
        get
        {
            // Bound to a paged item lookup; see SearchItemsByNameAsync for how pages are merged.
            return GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
        }
    }

    public DelegateCommand CheckVendorDescriptionCommand
    {
        get
        {
            // Asks whether an edited default description should be linked to the vendor; see
            // CheckVendorDescription.
            return GetCommand(() => CheckVendorDescriptionCommand, CheckVendorDescription);
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasuresCommand
    {
        get
        {
            // Paged lookup of units, limited to the selected item's unit set.
            return GetAsyncCommand(() => SearchUnitOfMeasuresCommand, SearchUnitOfMeasures);
        }
    }

    public ItemShippingOrderViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemShippingOrderViewModel>(value);
    }

    /// <summary>
    /// A line counts as new until its model has an Id.
    /// </summary>
    public bool IsNew => !Model.Id.HasValue;

    public bool IsHeader => SelectedItem?.IsHeader ?? false;

    /// <summary>
    /// Marks a placeholder line with no item yet; it turns off the required rules on SelectedItem
    /// and ShippedQty and the unit requirement. Picking an item, changing the unit or adding an
    /// item by text clears it.
    /// </summary>
    public bool IsEmptyItem { get => _isEmptyItem; set => _isEmptyItem = value; }

    public ObservableRangeCollection<SellingItemModel> Items { get => _items; set => _items = value; }
    public ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set => _unitOfMeasures = value; }

    /// <summary>
    /// Assigning a value runs SetItem, which can restructure the parent's Items when group items
    /// are involved.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
    public SellingItemModel SelectedItem
    {
        get => Model.Item;
        set => SetItem(value);
    }

    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

    public List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => Model.Descriptions = value; }
    public ObservableCollection<TagModel> Tags => Model.Tags;

    public virtual decimal? OrderedQty { get => Model.OrderedQty; set => Model.OrderedQty = value; }

    public string CostWarningMessage { get; set; }

    public virtual decimal? ShippingAvailable { get => Model.ShippingAvailable; set => Model.ShippingAvailable = value; }

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
    [NotNegativeRule(Order = 1)]
    public virtual decimal? ShippedQty { get => Model.ShippedQty; set => SetProperty(() => ShippedQty, () => Model.ShippedQty, Model, value); }

    [NotNegativeRule(Order = 1)]
    public virtual decimal? ItemCost { get => Model.ItemCost; set => SetProperty(() => ItemCost, () => Model.ItemCost, Model, value); }

    public decimal? TotalCost { get => Model.TotalCost; set => Model.TotalCost = value; }

    public virtual decimal? ItemPrice { get => Model.ItemPrice; set => Model.ItemPrice = value; }

    public virtual decimal? TotalPrice { get => Model.TotalPrice; set => Model.TotalPrice = value; }
    public bool IsVendorDescriptionSet { 
        get => Model.IsVendorDescriptionSet;
        set => Model.IsVendorDescriptionSet = value;
    }
    public PriceLevelType PriceLevelType => Model.PriceLevelType;

    /// <summary>
    /// Required only when units of measure apply to this line and the line is not an empty
    /// placeholder.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure))]
    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto UnitOfMeasure
    {
        get => Model.UnitOfMeasure;
        set
        {
            // A new unit converts the line's quantities, cost and prices from the old one.
            var oldMeasure = Model.UnitOfMeasure;
            if (SetProperty(() => UnitOfMeasure, () => Model.UnitOfMeasure, Model, value))
            {
                RecalculateValues(oldMeasure, value);
            }
        }
    }

    public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates { get => _priceLevelRates; set => _priceLevelRates = value; }

    public List<BrandDto> SelectedBrands { get => Model.Brands; set => Model.Brands = value; }

    public List<NameDescriptionDto> SelectedCategories { get => Model.Categories; set => Model.Categories = value; }

    public string TrackingNumber => Model.TrackingNumber;

    public PriceLevelRateViewModel SelectedPriceLevelRate => _selectedPriceLevelRate;

    public bool NotNeedUnitOfMeasure
    {
        get
        {
            return !CanUseUnitsOfMeasure || IsEmptyItem;
        }
    }

    public long? ParentId => Model.ParentId;

    public bool CanUseUnitsOfMeasure { get => _canUseUnitsOfMeasure; set => _canUseUnitsOfMeasure = value; }

    /// <summary>
    /// True when the item's own description differs from the text of the first description marked
    /// ShowAsDefault. For example, a null item description with a default text of "Box" counts as
    /// changed, while a null item description with a blank default text does not.
    /// </summary>
    public bool IsDescriptionChanged => SelectedItem != null && (SelectedItem.Description == null && !string.IsNullOrWhiteSpace(Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text) || SelectedItem.Description != null && !SelectedItem.Description.Equals(Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text, StringComparison.InvariantCulture));

    /// <summary>
    /// Item selection pipeline: tear down any previous group, store the item, load its extra info,
    /// build group lines or fill cost and price, then load notes and descriptions and recompute
    /// totals.
    /// </summary>
    private async void SetItem(SellingItemModel item)
    {
        if (IsEmptyItem)
        {
            IsEmptyItem = false;
        }

        // The previous item was a group, so this line is its header: its sub-lines and footer,
        // found by the header's TempGroupId, are removed from the parent first. This cast assumes
        // a line holding a group item is a group header view model.
        if (SelectedItem?.Type == ItemType.Group)
        {
            var header = (ItemShippingOrderGroupItemViewModel)this;
            var items = ParentViewModel.Items.Where(x => x is ItemShippingOrderGroupSubItemViewModel dto && dto.TempGroupId == header.TempGroupId
                                                    || x is ItemShippingOrderGroupFooterItemViewModel footerDto && footerDto.TempGroupId == header.TempGroupId).ToList();
            // Clearing TempGroupId lets the group-building step below treat this header as not yet
            // expanded if another group is picked.
            header.TempGroupId = Guid.Empty;
            ParentViewModel.Items.RemoveRange(items);

            // A non-group item cannot stay on a group header, so a plain empty line that shares
            // this Model takes the header's place at the same index.
            if (item?.Type != ItemType.Group)
            {
                var index = ParentViewModel.Items.IndexOf(header);
                ParentViewModel.Items.Remove(header);
                var newHeader = ParentViewModel.AddNewEmptyItem(false);
                newHeader.Model = Model;
                ParentViewModel.Items.Insert(index, newHeader);
            }
        }

        // SetProperty returns false when the item did not change, and the loading steps below are
        // then skipped.
        if (!SetProperty(() => SelectedItem, () => Model.Item, Model, item))
        {
            return;
        }

        // Extra info (price levels, brands, categories, unit set) is fetched only once per item
        // object and stored on it, with all price levels for the parent's customer.
        if (SelectedItem?.Id is not null && SelectedItem.AdditionalInfo == null)
        {
            SelectedItem.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel()
            {
                Ids = new List<long> { SelectedItem.Id ?? 0 },
                UomType = UnitOfMeasureBusinessObjectType.Item,
                CustomerId = ParentViewModel?.Customer?.Id,
                LoadAllPriceLevels = true
            });
        }

        if (SelectedItem?.Type == ItemType.Group)
        {
            // Builds a group when this line is not a header yet, or is a header whose group was
            // just torn down.
            if (this is not ItemShippingOrderGroupItemViewModel || (this as ItemShippingOrderGroupItemViewModel)?.TempGroupId == Guid.Empty)
            {
                var index = ParentViewModel.Items.IndexOf(this);
                var header = ParentViewModel.AddNewEmptyGroupHeaderItem();
                header.TempGroupId = Guid.NewGuid();
                header.Model = Model;
                header.ShippedQty = 1;
                ParentViewModel.Items.Remove(this);
                ParentViewModel.Items.Insert(index, header);
                // Member items are loaded for the parent's vendor; each becomes a sub-line
                // inserted right after the previous one. With the header at index 3 and two
                // members, the members go to 4 and 5 and the footer to 6.
                var items = await _itemService.LoadGroupSellingItems((long)SelectedItem.Id!, customerId: null, warehouseId: null, vendorId: ParentViewModel?.Vendor?.Id);
                foreach (var groupItem in items)
                {
                    var subItem = ParentViewModel.AddNewGroupSubItem();
                    subItem.SelectedItem = groupItem;
                    subItem.TempGroupId = header.TempGroupId;
                    ParentViewModel.Items.Insert(++index, subItem);
                    // The quantity is set after the sub-line is inserted, taking the member's
                    // quantity within the group or 1 when that is missing.
                    subItem.ShippedQty = groupItem.AdditionalInfo.OrderedInGroup ?? 1;
                }

                var footer = ParentViewModel.AddNewEmptyGroupFooterItem();

                // The footer shares the header's TempGroupId so a later teardown can find and
                // remove it, and UpdateFooterAmount then fills in the group total.
                footer.GroupId = header.Id;
                footer.TempGroupId = header.TempGroupId;
                ParentViewModel.Items.Insert(++index, footer);
                header.UpdateFooterAmount();
            }
        }

        // A plain item fills cost and price levels. Setting ItemCost through its property runs
        // that property's change notification and validation.
        if (SelectedItem?.Type != ItemType.Group && SelectedItem is not null)
        {
            ItemCost = SelectedItem.ItemCost;
            await MapPriceLevels(SelectedItem.AdditionalInfo);
            ItemPrice = SelectedItem.AdditionalInfo.ItemCost;

            // The picked item's own unit needs no conversion, so the model is set directly instead
            // of through the UnitOfMeasure setter, and units become usable.
            if (SelectedItem.UnitOfMeasure != null)
            {
                // The picked item's cost and prices are in its own unit already, so its unit is not a conversion.
                Model.UnitOfMeasure = SelectedItem.UnitOfMeasure;
                RaisePropertyChanged(() => UnitOfMeasure);
                Validate(() => UnitOfMeasure);
                CanUseUnitsOfMeasure = true;
            }

            // A default quantity of 1 is applied only when the line has none, so an existing
            // quantity survives a change of item.
            if (ShippedQty == null)
                ShippedQty = 1;
        }

        // Brands and categories become null when the item has no extra info.
        SelectedBrands = SelectedItem?.AdditionalInfo?.Brands;
        SelectedCategories = SelectedItem?.AdditionalInfo?.Categories;


        // Vendor-specific notes are looked up only when both a vendor and a saved item id exist.
        if (ParentViewModel.Vendor?.Id != null && SelectedItem?.Id != null)
        {
            var model = await _vendorItemsService.LoadNotes((long)SelectedItem.Id, (long)ParentViewModel.Vendor.Id, businessObjectType: BusinessObjectType.ItemShippingOrderItem);
            TryCreateNotes(model);
        }

        TryCreateDescriptions();

        UpdateTotal();
    }

    /// <summary>
    /// Unhandled errors make the line invalid even when no validation rule has failed.
    /// </summary>
    public bool IsValid()
    {
        if (HasUnhandledErrors)
        {
            return false;
        }

        return !HasErrors;
    }

    /// <summary>
    /// Runs only when the default description was edited. With linking enabled but not automated,
    /// the user is asked and the answer decides IsVendorDescriptionSet. With automated linking it
    /// is set to true without a prompt. With neither, it is left unchanged.
    /// </summary>
    private void CheckVendorDescription()
    {
        if (IsDescriptionChanged)
        {
            if (ParentViewModel.LinkItemDescriptionToVendor && !ParentViewModel.AutomateLinkingItemDescriptionToVendor)
            {
                var dialog = _messageDialog.Show(Dictionary.m_wantToSetVendorDescription, MessageType.Question, MessageBoxButton.YesNo);
                IsVendorDescriptionSet = dialog == MessageBoxResult.Yes;
            }
            if (ParentViewModel.AutomateLinkingItemDescriptionToVendor)
            {
                IsVendorDescriptionSet = true;
            }
        }
    }

    /// <summary>
    /// After a real change, the parent's commands are asked to re-check whether they can run,
    /// unless the caller passed skipCanExecuteRaise.
    /// </summary>
    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        if (result && !skipCanExecuteRaise)
        {
            (ParentViewModel as NotificationObject)?.RaiseCanExecuteChanged();
        }

        return result;
    }

    /// <summary>
    /// Skip 0 starts a new search and replaces Items, with an explicit change notice since the
    /// setter raises none. Later pages are appended. The result tells the caller whether this page
    /// returned anything.
    /// </summary>
    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        var model = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.Item,
            IncludeGroups = SearchGroups,
            IncludeAssemblyItems = true,
            VendorId = ParentViewModel.Vendor?.Id,
        });
        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(model);
            RaisePropertyChanged(() => Items);
        }
        else
        {
            Items.AddRange(model);
        }

        return model.Any();
    }

    /// <summary>
    /// Works like the item search, but the units come only from the selected item's unit set, and
    /// custom units are excluded by the service call used.
    /// </summary>
    private async Task<bool> SearchUnitOfMeasures(SearchFilterModel filter)
    {
        var model = await _unitOfMeasureService.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
        {
            UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            UnitOfMeasures = new ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureDto>(model);
            RaisePropertyChanged(() => UnitOfMeasures);
        }
        else
        {
            UnitOfMeasures.AddRange(model);
        }

        return model.Any();
    }

    /// <summary>
    /// A missing quantity counts as 1. For example, ShippedQty 4 and ItemCost 2.5 give TotalCost
    /// 10, while a null ItemCost gives a null TotalCost. The parent's totals are refreshed after
    /// the line's own.
    /// </summary>
    protected virtual void UpdateTotal()
    {
        decimal itemCount = ShippedQty ?? 1M;
        TotalCost = itemCount * ItemCost;
        TotalPrice = itemCount * ItemPrice;
        if (ParentViewModel != null)
        {
            ParentViewModel.UpdateTotal();
        }
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Converts the line from one unit to another through the shipping order service and applies
    /// the returned cost, price, quantities and price-level rates.
    /// </summary>
    private async void RecalculateValues(OMS.UnitOfMeasure.Models.UnitOfMeasureDto oldMeasure, OMS.UnitOfMeasure.Models.UnitOfMeasureDto newMeasure)
    {
        if (IsEmptyItem)
        {
            IsEmptyItem = false;
        }

        // When the unit is cleared, the old unit is remembered. Choosing unit A, then none, then B
        // converts from A to B.
        if (oldMeasure != null)
        {
            _lastSelectedUnitOfMeasure = oldMeasure;
        }

        if (newMeasure != null)
        {
            oldMeasure ??= _lastSelectedUnitOfMeasure;

            // Re-choosing the same unit converts nothing.
            if (oldMeasure?.Id == newMeasure?.Id)
            {
                return;
            }

            // Rates A, B and C are sent alongside cost, price and quantities so that all of them
            // come back in the new unit, with a missing rate sent as 0.
            var result = await _itemShippingOrderService.ConvertMeasures(new UomItemShippingLineItem
            {

                UnitOfMeasureId = newMeasure.Id,
                ItemCost = ItemCost,
                ItemPrice = ItemPrice,
                ShippingAvailable = ShippingAvailable,
                OrderedQty = OrderedQty,
                ShippedQty = ShippedQty,
                SalesPriceA = PriceLevelRates.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA).Rate ?? 0,
                SalesPriceB = PriceLevelRates.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelB).Rate ?? 0,
                SalesPriceC = PriceLevelRates.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelC).Rate ?? 0,
            }, new UomObject
            {
                UnitOfMeasureId = oldMeasure?.Id
            });

            ItemCost = result.ItemCost;
            Model.ItemPrice = result.ItemPrice;
            ShippingAvailable = result.ShippingAvailable;
            OrderedQty = result.OrderedQty;
            ShippedQty = result.ShippedQty;
            UpdatePricesByUOM(result);
            UpdateTotal();
            RaisePropertiesChanged();
        }
    }

    /// <summary>
    /// After base initialization: a stored unit enables units, a line on a new order starts with
    /// ShippedQty equal to ShippingAvailable, and a non-empty line gets its price levels, the rate
    /// matching its PriceLevelType, and fresh totals.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        if (Model.UnitOfMeasure != null)
        {
            CanUseUnitsOfMeasure = true;
        }

        if (ParentViewModel.IsNew)
        {
            ShippedQty = ShippingAvailable;
        }

        if (!IsEmptyItem)
        {
            await MapPriceLevels(Model.Item?.AdditionalInfo);
            _selectedPriceLevelRate = PriceLevelRates.FirstOrDefault(x => x.PriceLevelType == PriceLevelType);
            UpdateTotal();
        }
        return result;
    }

    /// <summary>
    /// A null info gives an empty rate list. Missing price levels are loaded for the parent's
    /// customer and stored on the info object, so later calls reuse them.
    /// </summary>
    private async Task MapPriceLevels(SellingItemAdditionalInfoModel model)
    {
        if (model == null)
        {
            PriceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>();
            return;
        }

        if (model.PriceLevels == null || model.PriceLevels.Count == 0)
        {
            model.PriceLevels = await _itemService
                .LoadSellingItemsPriceLevels(new LoadSellingItemPriceLevelsModel
                {
                    Ids = new List<long> { model.ItemId ?? 0 },
                    UomType = UnitOfMeasureBusinessObjectType.PriceLevel,
                    CustomerId = ParentViewModel.Customer?.Id,
                });
        }

        var priceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>();
        // Ordering by IsCustomPrice places standard levels (false) before custom ones, and each
        // group is then ordered by level type.
        foreach (var item in model.PriceLevels.OrderBy(x => x.IsCustomPrice).ThenBy(x => x.PriceLevelType).ToList())
        {
            priceLevelRates.Add(MapPriceLevelViewModel(item));
        }
        PriceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>(priceLevelRates);
    }

    /// <summary>
    /// Picks the first search match for the typed text for the parent's vendor and passes it to
    /// SetItem, which also receives null when nothing matches.
    /// </summary>
    private async void AddNewItem(string value)
    {
        if (IsEmptyItem)
        {
            IsEmptyItem = false;
        }

        var item = await _itemService.SearchFirst(new SellingItemFilter(value, 0, 1)
        {
            VendorId = ParentViewModel?.Vendor?.Id,
        });

        SetItem(item);
    }

    /// <summary>
    /// Writes the converted A, B and C sales prices back onto the matching rate view models.
    /// </summary>
    private void UpdatePricesByUOM(UomItemShippingLineItem uomModel)
    {
        PriceLevelRates.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA).Rate = uomModel.SalesPriceA;
        PriceLevelRates.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelB).Rate = uomModel.SalesPriceB;
        PriceLevelRates.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelC).Rate = uomModel.SalesPriceC;
    }

    /// <summary>
    /// With no vendor notes, the model's notes are seeded from the item's internal note. Otherwise
    /// each vendor note is added to the model's notes, creating the collection first if needed.
    /// </summary>
    public void TryCreateNotes(IList<OrderNoteModel> notes)
    {
        if (SelectedItem != null)
        {
            if (notes.Count == 0)
            {
                Model.TryInitOrderNotes(BusinessObjectType.ItemShippingOrderItem, SelectedItem?.InternalNote);
            }
            else
            {
                Model.Notes ??= new ObservableRangeCollection<OrderNoteModel>();

                foreach (var item in notes)
                {
                    Model.Notes.AddNote(item);
                }
            }
        }
        else
        {
            Descriptions = null;
        }

        RaisePropertyChanged(nameof(Notes));
    }

    /// <summary>
    /// A line not yet saved seeds its descriptions from the item's description texts, while a saved
    /// line passes empty texts along with the item's default description type.
    /// </summary>
    public void TryCreateDescriptions()
    {
        if (SelectedItem != null)
        {
            if (Model.Item != null && Model.Id == null)
            {
                Model.TryInitOrderDescriptions(BusinessObjectType.ItemShippingOrderItem, Model.Item.Description, Model.Item.SecondaryDescription, Model.Item.DefaultDescriptionType);
            }
            else if (Model.Id != null)
            {
                Model.TryInitOrderDescriptions(BusinessObjectType.ItemShippingOrderItem, string.Empty, string.Empty, SelectedItem.DefaultDescriptionType);
            }
        }
        else
        {
            Descriptions = null;
        }

        RaisePropertyChanged(nameof(Descriptions));
    }

    /// <summary>
    /// Each rate view model comes from the dependency container. Its Initialize is started without
    /// being awaited, and the price level model is assigned right after.
    /// </summary>
    private PriceLevelRateViewModel MapPriceLevelViewModel(SellingItemPriceLevelModel model)
    {
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PriceLevelRateViewModel>();

        _ = viewModel.Initialize();
        viewModel.Model = model;

        return viewModel;
    }
}
