/*
 * Fills a new, unsaved item from a chosen parent item, manages the item image and its popup,
 * tracks how e-commerce safety stock is inherited by child items, and handles the grouping (bill
 * of materials) section. SetParentItem loads the parent's info through the item service. It then
 * builds row view models from the dependency container, gives each a parent, initializes it and
 * adds it to the matching collection. The safety-stock members derive their state from Model and
 * the pending _eCommerceSafetyStockChildrenAction. ResetECommerceSafetyStockChildrenAction clears
 * that action, and ConfirmECommerceSafetyStockChildrenTransition sets it from the user's dialog
 * answers. Group totals, HasDefaultBoms and the material mode flags are all recomputed from
 * GroupItems.
 */
namespace OMS.ViewModels.Item
{
    using System;
    using System.Threading.Tasks;
    using MireDex.Client.Commands;
    using MireDex.Client.ViewModels;
    using Microsoft.VisualStudio.Threading;
    using OMS.Domain.Base.Interfaces;
    using OMS.Domain.Enums;
    using OMS.ViewModels.Core.Locators;
    using OMS.Domain.Models.VendorItems;
    using OMS.ViewModels.Item.ItemVendor;
    using System.Collections.Generic;
    using System.Windows.Media.Imaging;
    using OMS.Models.Shared.Item.Item;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Item.Interfaces;
    using OMS.ViewModels.Item.RelatedItem;
    using System.Linq;
    using OMS.Reports.Client;
    using OMS.ViewModels.Item.UomSelector;
    using OMS.UnitOfMeasure.Models;
    using OMS.Models.Shared.Filter;
    using OMS.Resources;
    using System.Linq.Expressions;
    using OMS.Core;
    using OMS.Shared.Common.Enums.Item;
    using OMS.Models.Shared.Dictionaries.Category;
    using OMS.ViewModels.Item.CartonCBMRules;
    using OMS.Models.Shared.Item.Pricing;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Helpers;
    using OMS.Shared.Common.Models;
    using System.Windows;
    using OMS.Shared.Common.Enums.Files;
    using static System.Net.Mime.MediaTypeNames;
    using System.Net.Http;
    using OMS.Models.Shared.Item.VendorItem;

    /// <summary>
    /// "Item" Edit page main ViewModel class for Modals
    /// </summary>
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        /// <summary>
        /// Copies department, unit of measure setup, price levels, vendors and related items from
        /// SelectedParentItem into the item being edited, appending rows to the existing
        /// collections.
        /// </summary>
        private async Task SetParentItem()
        {
            // Nothing is copied unless a parent with an Id is selected and the edited item has no
            // Id yet, so a saved item is never overwritten by its parent's setup.
            if (SelectedParentItem == null || !SelectedParentItem.Id.HasValue || Model.Id.HasValue)
            {
                return;
            }

            // The guard above ensures SelectedParentItem.Id has a value at this point.
            var parentItemInfo = await _itemService.LoadParentItemInfo(SelectedParentItem.Id!.Value);

            // SelectedUnitOfMeasureSet must be assigned here, before the measure searches below,
            // because both search filters read its Id.
            SelectedDepartment = parentItemInfo.Department;
            SelectedUnitOfMeasureSet = parentItemInfo.UnitOfMeasureSet;
            SelectedPriceUom = parentItemInfo.UnitOfMeasureForPriceLevel;
            UnitOfMeasureDisplayRateSet = parentItemInfo.UnitOfMeasureDisplayRate;
            IsRoundUpEnabled = parentItemInfo.IsRoundUpEnabled;

            if (parentItemInfo.SetMeasures?.Count > 0)
            {
                // Take is int.MaxValue so every measure of the set comes back in a single page for
                // the row mapping below.
                var searchFilter = new UnitOfMeasureFilter
                {
                    UnitOfMeasureSetId = SelectedUnitOfMeasureSet.Id,
                    Take = int.MaxValue,
                };

                if (Model.Id != null)
                {
                    searchFilter.ItemIds = new List<long> { Model.Id.Value };
                }

                var measures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(searchFilter);

                foreach (var unitOfMeasureSetMeasureModel in parentItemInfo.SetMeasures)
                {
                    // Each set measure from the parent becomes one preselected-value row, mapped
                    // against the full measure list and initialized before it is added.
                    var setItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PreselectedValueItemViewModel>();
                    setItemViewModel.ParentViewModel = this;
                    setItemViewModel.Map(measures, unitOfMeasureSetMeasureModel);
                    await setItemViewModel.Initialize();

                    PreselectedItems.Add(setItemViewModel);

                    // A null or empty interval list is skipped, so a measure without interval
                    // settings adds only its preselected row.
                    if (unitOfMeasureSetMeasureModel.SetMeasureIntervalSetting != null && unitOfMeasureSetMeasureModel.SetMeasureIntervalSetting.Any())
                    {
                        foreach (var unitOfMeasureSetMeasureIntervalSettingDto in unitOfMeasureSetMeasureModel.SetMeasureIntervalSetting)
                        {
                            var intervalItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<IntervalSettingItemViewModel>();
                            intervalItemViewModel.ParentViewModel = this;
                            intervalItemViewModel.Map(unitOfMeasureSetMeasureIntervalSettingDto);
                            // SelectedSet ties each interval row to the preselected row created in
                            // the same outer iteration.
                            intervalItemViewModel.SelectedSet = setItemViewModel;
                            await intervalItemViewModel.Initialize();

                            IntervalSettings.Add(intervalItemViewModel);
                        }
                    }
                }
            }

            // Unlike the preselected search, this filter sets WithDisabled, so the measure list
            // handed to each custom setting's Map also includes disabled measures.
            if (parentItemInfo.SetMeasureItemCustomSettings?.Count > 0)
            {
                var measures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
                {
                    UnitOfMeasureSetId = SelectedUnitOfMeasureSet.Id,
                    Take = int.MaxValue,
                    WithDisabled = true,
                });

                foreach (var setItemCustomSetting in parentItemInfo.SetMeasureItemCustomSettings)
                {
                    var customSettingItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomSettingItemViewModel>();
                    customSettingItemViewModel.ParentViewModel = this;
                    customSettingItemViewModel.Map(setItemCustomSetting, measures);
                    await customSettingItemViewModel.Initialize();

                    SettingItems.Add(customSettingItemViewModel);
                }
            }

            if (parentItemInfo.LinkedVendorItems?.Count > 0)
            {
                // If the first vendor row is a blank placeholder with no vendor chosen, it is
                // removed so the parent's vendors are not preceded by an empty row. FirstOrDefault
                // gives null on an empty list, and the pattern then does not match.
                var firstTempVendorItem = LinkedItemVendorsEdit.Items
                    .FirstOrDefault();

                if (firstTempVendorItem is { SelectedVendor: null })
                {
                    LinkedItemVendorsEdit.Items.Remove(firstTempVendorItem);
                }

                foreach (var linkedVendorItemModel in parentItemInfo.LinkedVendorItems)
                {
                    var linkedItemVendorViewModel = DependencyLocatorBase.DependencyContainer.Resolve<LinkedItemVendorItemViewModel>();
                    // Vendor rows belong to the LinkedItemVendorsEdit editor rather than to this
                    // view model.
                    linkedItemVendorViewModel.ParentViewModel = LinkedItemVendorsEdit;
                    // The shared model is converted to the domain model that the vendor row
                    // expects; see Map below.
                    linkedItemVendorViewModel.Model = Map(linkedVendorItemModel);
                    await linkedItemVendorViewModel.Initialize();

                    LinkedItemVendorsEdit.Items.Add(linkedItemVendorViewModel);
                }
            }

            // Existing price level rows are cleared first, so the parent's levels replace them
            // instead of being appended.
            ItemPriceLevels.Clear();

            // Each required flag comes from the form builder settings; if any link in the chain is
            // null, the level is treated as not required.
            var requirePriceLevelA = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelA?.IsRequired ?? false;
            var requirePriceLevelB = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelB?.IsRequired ?? false;
            var requirePriceLevelC = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelC?.IsRequired ?? false;

            foreach (var itemPriceLevel in parentItemInfo.ItemPriceLevels)
            {
                bool requireByFormBuilder = false;

                // Only price levels A, B and C can be made required by the form builder. Any other
                // type keeps requireByFormBuilder false.
                switch (itemPriceLevel.PriceLevelType)
                {
                    case PriceLevelType.PriceLevelA:
                        requireByFormBuilder = requirePriceLevelA;
                        break;
                    case PriceLevelType.PriceLevelB:
                        requireByFormBuilder = requirePriceLevelB;
                        break;
                    case PriceLevelType.PriceLevelC:
                        requireByFormBuilder = requirePriceLevelC;
                        break;
                }

                var itemPriceLevelViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemPriceLevelViewModel>();
                itemPriceLevelViewModel.ParentViewModel = this;
                // Here Initialize is awaited before Map, the reverse of the rows above. The
                // selling price check runs after Map so it sees the parent's values.
                await itemPriceLevelViewModel.Initialize();
                itemPriceLevelViewModel.Map(itemPriceLevel, requireByFormBuilder);
                itemPriceLevelViewModel.CheckSellingPriceIsValid();

                ItemPriceLevels.Add(itemPriceLevelViewModel);
            }

            if (parentItemInfo.RelatedItems?.Count > 0)
            {
                var firstTempRelatedItem = RelatedItemsEdit.Items
                    .FirstOrDefault();

                // Same placeholder handling as for vendors: a leading related-item row with no
                // item selected is dropped before the parent's related items are mapped in.
                if (firstTempRelatedItem is { SelectedItem: null })
                {
                    RelatedItemsEdit.Items.Remove(firstTempRelatedItem);
                }

                await RelatedItemsEdit.Map(null, parentItemInfo.RelatedItems);
            }
        }

        /// <summary>
        /// Converts a shared vendor item model into the domain model of the same simple name; both
        /// namespaces are imported, so the types are fully qualified. ItemVendorCost becomes
        /// ListCost and ItemVendorLastCost becomes LastCost.
        /// </summary>
        private OMS.Domain.Models.VendorItems.LinkedItemVendorModel Map(OMS.Models.Shared.Item.VendorItem.LinkedItemVendorModel model)
        {
            return new OMS.Domain.Models.VendorItems.LinkedItemVendorModel
            {
                Id = model.Id,
                ItemId = model.ItemId,
                VendorItemGroupId = model.VendorItemGroupId,
                VendorId = model.VendorId,
                VendorName = model.VendorName,
                ListCost = model.ItemVendorCost,
                LastCost = model.ItemVendorLastCost,
                Discount = model.Discount,
                Preferred = model.Preferred,
                RequestedToBeUnassigned = model.RequestedToBeUnassigned,
            };
        }

        /// <summary>
        /// Loads the thumbnail for imageId into ItemImage and sets ItemImageUrl to the large-size
        /// image URL; a null id clears both. Because the method is async void, callers cannot await
        /// its completion.
        /// </summary>
        private async void LoadThumbnail(long? imageId)
        {
            if (imageId is not null)
            {
                var stream = await _fileStorageService.LoadThumbnailImage(imageId);

                // An empty stream yields no image rather than a decode attempt, yet the large
                // image URL below is still set.
                if (stream.Length == 0)
                {
                    ItemImage = null;
                }
                else
                {
                    // BitmapCacheOption.OnLoad reads the whole image into memory at creation, so
                    // the bitmap does not depend on the stream staying open.
                    ItemImage = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }

                ItemImageUrl = _appConfig.GetImageUrl(imageId.Value, ImageSize.Large);
            }
            else
            {
                ItemImage = null;
                ItemImageUrl = null;
            }

            // ItemImage change is raised explicitly once both branches have finished.
            RaisePropertyChanged(nameof(ItemImage));
        }

        private void ShowImagePopup()
        {
            // The popup can only open when an image is loaded; with no image it is forced hidden.
            if (ItemImage is null)
            {
                IsImagePopupVisible = false;
                return;
            }

            IsImagePopupVisible = true;
        }

        private void CloseImagePopup()
        {
            IsImagePopupVisible = false;
        }

        /// <summary>
        /// Accepts an external image link only if it is an absolute HTTPS URL whose response
        /// declares an image content type. On success, DefaultImage is cleared and the link becomes
        /// ItemImageUrl. Only the response headers are checked; the body is not kept.
        /// </summary>
        private async Task UploadImage()
        {
            if (!IsImageLinkCorrect())
            {
                _messageDialog.Show(
                    OMS.Resources.Dictionary.m_LinkIsNotCorrect,
                    MessageType.Warning,
                    MessageBoxButton.OK);
                return;
            }

            // The HttpClient is disposed when this block ends, before the image properties are
            // assigned.
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(ExternalImageLink);

                // Only gif, jpeg, tiff and png pass. For example, "text/html", "image/webp" or a
                // missing Content-Type header all show the warning and leave the image unchanged.
                if (response.Content.Headers.ContentType?.MediaType == null
                    || (response.Content.Headers.ContentType?.MediaType != "image/gif"
                        && response.Content.Headers.ContentType?.MediaType != "image/jpeg"
                        && response.Content.Headers.ContentType?.MediaType != "image/tiff"
                        && response.Content.Headers.ContentType?.MediaType != "image/png"))
                {
                    _messageDialog.Show(
                        OMS.Resources.Dictionary.m_LinkDoesNotHaveImage,
                        MessageType.Warning,
                        MessageBoxButton.OK);
                    return;
                }
            }

            DefaultImage = null;
            ItemImageUrl = ExternalImageLink;
        }

        /// <summary>
        /// The command guard checks only that the link is not blank; the URI and scheme checks
        /// happen when it executes.
        /// </summary>
        private bool CanUploadImage()
        {
            return !string.IsNullOrWhiteSpace(ExternalImageLink);
        }

        private bool IsImageLinkCorrect()
        {
            return Uri.TryCreate(ExternalImageLink, UriKind.Absolute, out var uriResult)
                   && uriResult.Scheme == Uri.UriSchemeHttps;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when both prices are empty or when
        /// From is set. For example, From null and To 5 gives false, and both null gives true.
        /// </summary>
        private bool ValidateDiscountPriceFrom()
        {
            return DiscountPriceFrom == null && DiscountPriceTo == null || DiscountPriceFrom != null;
        }

        private bool ValidateDiscountPriceTo()
        {
            // Mirror of the From rule: From 5 with To null gives false.
            return DiscountPriceFrom == null && DiscountPriceTo == null || DiscountPriceTo != null;
        }

        /// <summary>
        /// The pending choice for child items, set by the confirmation dialogs and reset to None by
        /// ResetECommerceSafetyStockChildrenAction.
        /// </summary>
        public ECommerceSafetyStockChildrenAction ECommerceSafetyStockChildrenAction => _eCommerceSafetyStockChildrenAction;

        public bool ApplyECommerceSafetyStockToChildren { get => Model.ApplyECommerceSafetyStockToChildren; set => SetProperty(() => ApplyECommerceSafetyStockToChildren, () => Model.ApplyECommerceSafetyStockToChildren, Model, value); }

        /// <summary>
        /// The apply-to-children option is shown only for a parent item whose own safety stock is
        /// not managed by another parent.
        /// </summary>
        public bool ShowApplyECommerceSafetyStockToChildren => IsParent && !IsECommerceSafetyStockManagedByParent;

        public bool CanEditECommerceSafetyStock => !IsECommerceSafetyStockManagedByParent;

        /// <summary>
        /// Formats the managing parent's name into the resource text; null when the item manages
        /// its own safety stock.
        /// </summary>
        public string? ECommerceSafetyStockManagedByParentText =>
            IsECommerceSafetyStockManagedByParent
                ? string.Format(OMS.Resources.Dictionary.l_eCommerceSafetyStockManagedByParentItem, Model.ECommerceSafetyStockManagedByParentItemName)
                : null;

        public long? ECommerceSafetyStockManagedByParentItemId => Model?.ECommerceSafetyStockManagedByParentItemId;

        /// <summary>
        /// Management by a parent is derived solely from the model's parent item id; a null Model
        /// also gives false.
        /// </summary>
        public bool IsECommerceSafetyStockManagedByParent => Model?.ECommerceSafetyStockManagedByParentItemId != null;

        /// <summary>
        /// These getters are computed from Model, so assigning a new Model raises nothing for them;
        /// this method notifies the view of all six at once.
        /// </summary>
        public void RaiseECommerceSafetyStockStateChanged()
        {
            RaisePropertyChanged(() => ApplyECommerceSafetyStockToChildren);
            RaisePropertyChanged(() => ShowApplyECommerceSafetyStockToChildren);
            RaisePropertyChanged(() => IsECommerceSafetyStockManagedByParent);
            RaisePropertyChanged(() => CanEditECommerceSafetyStock);
            RaisePropertyChanged(() => ECommerceSafetyStockManagedByParentText);
            RaisePropertyChanged(() => ECommerceSafetyStockManagedByParentItemId);
        }

        /// <summary>
        /// Clears any pending child action and snapshots the model's current apply-to-children flag
        /// into _persistedApplyECommerceSafetyStockToChildren; with a null Model the snapshot is
        /// null.
        /// </summary>
        public void ResetECommerceSafetyStockChildrenAction()
        {
            _eCommerceSafetyStockChildrenAction = ECommerceSafetyStockChildrenAction.None;
            _persistedApplyECommerceSafetyStockToChildren = Model?.ApplyECommerceSafetyStockToChildren;
            RaiseECommerceSafetyStockStateChanged();
        }

        /// <summary>
        /// Returns true only when the user confirms the change, and sets the pending action
        /// accordingly. Enabling needs one OK/Cancel answer and sets EnableAndApply. Disabling
        /// needs Yes to a first question whose default is No. A second question then picks
        /// DisableAndClear on Yes, or DisableAndKeep otherwise. When the method returns false, the
        /// pending action is left as it was.
        /// </summary>
        private bool ConfirmECommerceSafetyStockChildrenTransition(bool enabling)
        {
            if (enabling)
            {
                if (_messageDialog.Show(
                        OMS.Resources.Dictionary.m_applyECommerceSafetyStockToChildItemsConfirm,
                        MessageType.Warning,
                        MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    return false;
                }

                _eCommerceSafetyStockChildrenAction = ECommerceSafetyStockChildrenAction.EnableAndApply;
                return true;
            }

            if (_messageDialog.Show(
                    OMS.Resources.Dictionary.m_stopApplyingECommerceSafetyStockToChildItems,
                    MessageType.Warning,
                    MessageBoxButton.YesNo,
                    MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return false;
            }

            if (_messageDialog.Show(
                    OMS.Resources.Dictionary.m_removeECommerceSafetyStockFromChildItems,
                    MessageType.Warning,
                    MessageBoxButton.YesNo,
                    MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                _eCommerceSafetyStockChildrenAction = ECommerceSafetyStockChildrenAction.DisableAndClear;
            }
            else
            {
                _eCommerceSafetyStockChildrenAction = ECommerceSafetyStockChildrenAction.DisableAndKeep;
            }

            return true;
        }
        #region -- ICommand --

        /// <summary>
        /// Commands are created through GetCommand keyed by the property expression. The two delete
        /// commands also take a can-execute guard, which RaiseCanExecuteChanged re-evaluates.
        /// </summary>
        public DelegateCommand ShowInSeparateTabCommand => GetCommand(
            () => ShowInSeparateTabCommand,
            ShowInSeparateTabExecute);

        public DelegateCommand ShowInGeneralTabCommand => GetCommand(
            () => ShowInGeneralTabCommand,
            ShowInGeneralTabExecute);

        public DelegateCommand DeleteGroupItemCommand => GetCommand(
            () => DeleteGroupItemCommand,
            DeleteGroupItem,
            CanDeleteGroupItem);

        public DelegateCommand DeleteGroupCategoryCommand => GetCommand(
            () => DeleteGroupCategoryCommand,
            DeleteGroupCategory,
            CanDeleteGroupCategory);

        #endregion

        public bool CanUseMarkerDimension { get => _canUseMarkerDimension; set => SetProperty(() => CanUseMarkerDimension, ref _canUseMarkerDimension, value); }

        public decimal GroupTotalLastCost { get; set; }
        
        public decimal GroupTotalAvgCost { get; set; }
        
        public decimal GroupTotalListCost { get; set; }

        /// <summary>
        /// Only Part and AssemblyItem types can hold groups.
        /// </summary>
        public bool CanContainGroups
        {
            get
            {
                return SelectedItemType == ItemType.Part || SelectedItemType == ItemType.AssemblyItem;
            }
        }

        public ItemGroupItemViewModel SelectedGroupItem { get => _selectedGroupItem; set => SetProperty(() => SelectedGroupItem, ref _selectedGroupItem, value); }

        public ItemGroupCategoryViewModel SelectedGroupCategory { get => _selectedGroupCategory; set => SetProperty(() => SelectedGroupCategory, ref _selectedGroupCategory, value); }

        public bool SelectedAllCategories => _selectedAllCategories;

        /// <summary>
        /// Placeholder rows are skipped, and the underlying CategoryDto of each remaining row is
        /// returned.
        /// </summary>
        public IList<CategoryDto> GetGroupCategories()
        {
            return GroupCategories
                .Where(x => !x.IsEmptyItem)
                .Select(x => x.Model.Category)
                .ToList();
        }

        public void CheckSelectedCategories()
        {
            // All returns true for an empty collection, so with no category rows
            // SelectedAllCategories reads true.
            _selectedAllCategories = GroupCategories.All(x => x.Selected);

            RaisePropertyChanged(() => SelectedAllCategories);
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adds a category row whose Initialize runs fire-and-forget via Forget, so the row is in
        /// the collection before initialization finishes. The separate-tab flag is recomputed from
        /// the GroupItems count here as well.
        /// </summary>
        public void CreateNewGroupCategory()
        {
            var groupCategory = DependencyLocatorBase.DependencyContainer.Resolve<ItemGroupCategoryViewModel>();
            groupCategory.ParentViewModel = this;
            groupCategory.Initialize().Forget();

            GroupCategories.Add(groupCategory);

            // The group can move to its own tab only above eight real rows: nine non-placeholder
            // items give true, eight give false.
            CanShowGroupInSeparateTab = GroupItems.Count(x => !x.IsEmptyItem) > 8;
        }

        public void CreateNewGroupItem()
        {
            var groupItem = DependencyLocatorBase.DependencyContainer.Resolve<ItemGroupItemViewModel>();
            groupItem.ParentViewModel = this;
            // As with categories, initialization is not awaited before the row is added.
            groupItem.Initialize().Forget();

            GroupItems.Add(groupItem);

            CanShowGroupInSeparateTab = GroupItems.Count(x => !x.IsEmptyItem) > 8;
        }

        /// <summary>
        /// Recomputes the three group cost totals from GroupItems and relies on HasDefaultBoms
        /// being current, which CheckHasDefaultBoms recomputes. When any row is a default, only
        /// default rows are summed. Null quantities and costs count as 0.
        /// </summary>
        public void UpdateTotalMaterialCost()
        {
            if (GroupItems != null && GroupItems.Count > 0)
            {
                if (HasDefaultBoms)
                {
                    // Example: row one has Qty 2 and LastCost 3.50 as a default, and row two has
                    // Qty 1 and LastCost 4 as a non-default. The total is then 7.00, while without
                    // defaults it would be 11.00 before RoundTotal.
                    GroupTotalLastCost = RoundHelper.RoundTotal(GroupItems
                        .Where(x => x.IsDefault)
                        .Sum(x => x.Qty.GetValueOrDefault() * x.LastCost.GetValueOrDefault()));

                    GroupTotalAvgCost = RoundHelper.RoundTotal(GroupItems
                        .Where(x => x.IsDefault)
                        .Sum(x => x.Qty.GetValueOrDefault() * x.AvgCost));

                    GroupTotalListCost = RoundHelper.RoundTotal(GroupItems
                        .Where(x => x.IsDefault)
                        .Sum(x => x.Qty.GetValueOrDefault() * x.ListCost.GetValueOrDefault()));
                }
                else
                {
                    GroupTotalLastCost = RoundHelper.RoundTotal(GroupItems
                        .Sum(x => x.Qty.GetValueOrDefault() * x.LastCost.GetValueOrDefault()));

                    GroupTotalAvgCost = RoundHelper.RoundTotal(GroupItems
                        .Sum(x => x.Qty.GetValueOrDefault() * x.AvgCost));

                    GroupTotalListCost = RoundHelper.RoundTotal(GroupItems
                        .Sum(x => x.Qty.GetValueOrDefault() * x.ListCost.GetValueOrDefault()));
                }
            }
            else
            {
                // An empty or null GroupItems resets all totals to zero.
                GroupTotalLastCost = 0;
                GroupTotalListCost = 0;
                GroupTotalAvgCost = 0;
            }

            // For an assembly item, the edited item's list cost is overwritten with the group's
            // list cost total.
            if (ParentViewModel?.ItemEdit != null &&
                ParentViewModel.ItemEdit.SelectedItemType == ItemType.AssemblyItem)
            {
                ParentViewModel.ItemEdit.ListCost = GroupTotalListCost;
            }

            // The totals are plain auto-properties that raise no change events, so notification is
            // raised here after they are recomputed.
            RaisePropertiesChanged();
            this.RaiseCanExecuteChanged();
        }

        public bool HasDefaultBoms
        {
            get => _hasDefaultBoms;
            // The setter raises a change event on every assignment, even when the value is
            // unchanged.
            set
            {
                _hasDefaultBoms = value;
                RaisePropertyChanged(() => HasDefaultBoms);
            }
        }

        public void CheckHasDefaultBoms()
        {
            // A null GroupItems gives false rather than throwing.
            HasDefaultBoms = GroupItems?.Any(x => x.IsDefault) == true;
        }

        /// <summary>
        /// Sets exactly one of Multiply, PerItem, CreateGroup and Grouped on every existing group
        /// row to match MaterialMode. Any other mode value leaves the rows untouched.
        /// </summary>
        private void SelectedMaterialModeChanged()
        {
            foreach (var item in GroupItems)
            {
                switch (MaterialMode)
                {
                    case MaterialMode.LineItemQtyMultiplication:
                        item.Multiply = true;
                        item.PerItem = false;
                        item.CreateGroup = false;
                        item.Grouped = false;
                        break;
                    case MaterialMode.CreateSeparateTaskGroupsPerQty:
                        item.Multiply = false;
                        item.PerItem = true;
                        item.CreateGroup = false;
                        item.Grouped = false;
                        break;
                    case MaterialMode.SeparateGroupsForEachLineItem:
                        item.Multiply = false;
                        item.PerItem = false;
                        item.CreateGroup = true;
                        item.Grouped = false;
                        break;
                    case MaterialMode.SeparateGroupsForSameQty:
                        item.Multiply = false;
                        item.PerItem = false;
                        item.CreateGroup = false;
                        item.Grouped = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Moves the group section to its own tab and switches the parent's selected tab to
        /// Grouping; ShowInGeneralTabExecute below reverses both.
        /// </summary>
        private void ShowInSeparateTabExecute()
        {
            ShowGroupInSeparateTab = true;

            ParentViewModel.SelectedTabIndex = ItemTab.Grouping;
        }

        private void ShowInGeneralTabExecute()
        {
            ShowGroupInSeparateTab = false;

            ParentViewModel.SelectedTabIndex = ItemTab.General;
        }
    }
}
