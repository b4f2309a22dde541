/*
 * Binds the item editor's lookup lists and selections to the underlying ItemDto, validates the
 * form together with its nested child view models, and builds the DTO that gets saved. Loading and
 * refreshing go through _itemEditInitManager. Custom dictionary, custom field and barcode rows are
 * resolved from the dependency container, with this view model set as their parent. Model-backed
 * setters go through the SetProperty override, which records IsDirty and asks the parent to
 * recheck validation. GetModel copies selections and child rows into Model, so call it only once
 * the editor's collections are populated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.ItemMasterSettings;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Dimensions;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Storage;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.Managers;
using OMS.ViewModels.Item.Packaging;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        /// <summary>
        /// Choices offered by the category picker. The picked values live in Model.Categories, and
        /// AddNewCategory inserts newly created entries at the front of this list.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> Categories
        {
            get => _categories;
            set => SetProperty(() => Categories, ref _categories, value);
        }

        /// <summary>
        /// The selection is stored on Model rather than in a field. Writing it goes through the
        /// model-backed SetProperty override, which marks the editor dirty and refreshes the
        /// parent's validation state.
        /// </summary>
        [FormBuilderRequiredRule("ItemEdit.Category.IsRequired")]
        public List<NameDescriptionDto> SelectedCategories { get => Model.Categories; set => SetProperty(() => SelectedCategories, () => Model.Categories, Model, value); }

        public ObservableCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set => SetProperty(() => ItemClasses, ref _itemClasses, value);
        }

        [FormBuilderRequiredRule("ItemEdit.ItemClass.IsRequired")]
        public List<NameDescriptionDto> SelectedItemClasses { get => Model.ItemClasses; set => SetProperty(() => SelectedItemClasses, () => Model.ItemClasses, Model, value); }

        /// <summary>
        /// These e-commerce stock sync settings pass straight through to Model, so GetModel needs
        /// no extra copy step for them.
        /// </summary>
        public DiscountType ECommerceSyncStockType { get => Model.ECommerceSyncStockType; set => SetProperty(() => ECommerceSyncStockType, () => Model.ECommerceSyncStockType, Model, value); }

        public decimal? ECommerceSyncStockValue { get => Model.ECommerceSyncStockValue; set => SetProperty(() => ECommerceSyncStockValue, () => Model.ECommerceSyncStockValue, Model, value); }

        public bool ECommerceCheckSafetyStock { get => Model.ECommerceCheckSafetyStock; set => SetProperty(() => ECommerceCheckSafetyStock, () => Model.ECommerceCheckSafetyStock, Model, value); }

        public decimal? ECommerceBelowSafetyStockSyncValue { get => Model.ECommerceBelowSafetyStockSyncValue; set => SetProperty(() => ECommerceBelowSafetyStockSyncValue, () => Model.ECommerceBelowSafetyStockSyncValue, Model, value); }

        /// <summary>
        /// Plain auto-property, not stored on Model, so GetModel does not send it.
        /// </summary>
        public long? OriginalId { get; set; }

        /// <summary>
        /// Read-only mirror of Model.ReplenishmentQty. Nothing in this part raises a change
        /// notification for it.
        /// </summary>
        public decimal? ReplenishmentQty => Model.ReplenishmentQty;

        public ObservableRangeCollection<ItemMasterSettingDto> ItemMasterSettings { get => _itemMasterSettings; set => SetProperty(() => ItemMasterSettings, ref _itemMasterSettings, value); }

        public ItemMasterSettingDto SelectedItemMasterSetting => Model.ItemMasterSetting;

        public bool CanShowReplenishmentQty { get => _canShowReplenishmentQty; set => SetProperty(() => CanShowReplenishmentQty, ref _canShowReplenishmentQty, value); }

        public ObservableRangeCollection<ItemPriceLevelViewModel> ItemPriceLevels { get => _itemPriceLevels; set => SetProperty(() => ItemPriceLevels, ref _itemPriceLevels, value); }

        public ObservableRangeCollection<NameDto> Departments { get => _departments; set => SetProperty(() => Departments, ref _departments, value); }

        public ObservableRangeCollection<FileModel> AttachedImages { get => _attachedImages; set => SetProperty(() => AttachedImages, ref _attachedImages, value); }

        public BitmapFrame ItemImage { get; set; }

        public string ItemImageUrl { get => _itemImageUrl; set => SetProperty(() => ItemImageUrl, ref _itemImageUrl, value); }

        /// <summary>
        /// Every assignment also calls LoadThumbnail with the new id, including null when the image
        /// is cleared. GetModel later writes this image's Id into Model.ImageId.
        /// </summary>
        public FileModel DefaultImage { get => _defaultImage; set { SetProperty(() => DefaultImage, ref _defaultImage, value); LoadThumbnail(value?.Id); } }

        public string ExternalImageLink { get => Model.ExternalImageLink; set => SetProperty(() => ExternalImageLink, () => Model.ExternalImageLink, Model, value); }

        public bool IsImagePopupVisible { get => _isImagePopupVisible; set => SetProperty(() => IsImagePopupVisible, ref _isImagePopupVisible, value); }

        [FormBuilderRequiredRule("ItemEdit.Department.IsRequired")]
        public NameDto SelectedDepartment { get => Model.Department; set => SetProperty(() => SelectedDepartment, () => Model.Department, Model, value); }

        /// <summary>
        /// Derived from Model.Id. GetModel overwrites Model.Id with Id before saving, so both
        /// values should agree.
        /// </summary>
        public bool IsNew => !Model.Id.HasValue;

        public bool IsNotNew => Model.Id.HasValue;

        public bool OverrideVendorMarkup => Model.OverrideVendorMarkup;

        public bool PurchaseInSoUom => Model.PurchaseInSoUom;

        public bool UseListCostPercent => Model.UseListCostPercent;

        public ItemDto CopyModel { get; set; }

        public InitNewItemModel ItemInputModel { get; set; }

        public ItemType RequestedItemType { get; set; }

        public void CheckValidationStatus()
        {
            ParentViewModel?.CheckValidationStatus();
        }

        /// <summary>
        /// Clears the default-for-print flag on every other barcode row, compared with Equals, so
        /// currentItem is the only row that can keep it.
        /// </summary>
        public void CheckDefaultForPrint(ItemBarcodeEditViewModel currentItem)
        {
            Barcodes
                .Where(x => !x.Equals(currentItem))
                .ForEach(x => x.SetDefaultForPrint(false));
        }

        /// <summary>
        /// Returns false straight away on unhandled errors. Otherwise every section check below is
        /// computed before the results are combined, so each child's Validate runs even after an
        /// earlier section has failed.
        /// </summary>
        public bool IsValid()
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            var mainInfoValidState = !HasErrors && !HasUnhandledErrors;
            // A null price-level or barcode collection counts as valid. GroupItems is dereferenced
            // without a null check, and rows flagged IsEmptyItem are skipped.
            var priceLeveLInfoValidState = ItemPriceLevels == null || ItemPriceLevels.All(x => x.IsValid());
            var barcodesValidState = Barcodes == null || 
                                     Barcodes.All(x => x.Validate() == ValidationResult.Successful);
            var groupItemsValidState = GroupItems
                .Where(x => !x.IsEmptyItem)
                .All(x => x.Validate() == ValidationResult.Successful);

            var dimensionsValidState = true;
            // Dimensions are checked only for inventory items that are not dimension items. For
            // every other item this section counts as valid.
            if (IsInventory && !IsDimensionItem)
            {
                dimensionsValidState = DimensionsEdit.IsValid();
            }
            var uomInfoValidState = IsUomSelectorValid();
            var linkedCustomersValidState = ItemLinkedCustomersListViewModel.IsValid();

            return mainInfoValidState && priceLeveLInfoValidState && barcodesValidState && groupItemsValidState && dimensionsValidState &&
                   uomInfoValidState && linkedCustomersValidState;
        }

        /// <summary>
        /// Updates the existing Model in place and returns that same instance, not a copy. Calling
        /// it twice simply repeats the same assignments.
        /// </summary>
        public ItemDto GetModel()
        {
            Model.Id = Id;
            Model.DepartmentId = SelectedDepartment?.Id;
            Model.IncomeChartOfAccountId = SelectedIncomeAccount?.Id;
            Model.SoldChartOfAccountId = SelectedSoldAccount?.Id;
            Model.AssetChartOfAccountId = SelectedAssetAccount?.Id;
            Model.TaxCodeId = SelectedTaxCode?.Id;
            Model.ParentId = SelectedParentItem?.Id;
            Model.ReplaceOnSyncItemId = SelectedReplaceOnSyncItem?.Id;
            Model.ImageId = DefaultImage?.Id;
            // Turns the discount window into whole days. For example, a From of 09:15 on day 3
            // becomes day 3 at 00:00, and a To of 14:30 on day 5 becomes day 5 at 23:59:59, which
            // makes the end day inclusive.
            Model.DiscountPriceFrom = Model.DiscountPriceFrom?.Date;
            Model.DiscountPriceTo = Model.DiscountPriceTo?.Date.AddDays(1).AddSeconds(-1);

            // Non-inventory items have their print-barcode value cleared. Safety stock is kept
            // only for inventory items and for the Service type.
            if (!IsInventory)
            {
                Model.PrintBarCode = null;
            }

            if (!IsInventory && SelectedItemType != ItemType.Service)
            {
                Model.SafetyStock = null;
            }

            // A null PackageItems collection leaves Model.PackageItems null rather than an empty
            // list.
            Model.PackageItems = PackageItems?.Select(x => x.Model).ToList();

            // The purchase, selling and transfer rule rows are flattened into one list, in that
            // order. None of the three collections is null-checked, so all must be initialized
            // first.
            var cartonCBMRuleDto = new List<CartonCBMRuleDto>();
            cartonCBMRuleDto.AddRange(PurchaseCartonCBMRules.Select(x => x.Model));
            cartonCBMRuleDto.AddRange(SellingCartonCBMRules.Select(x => x.Model));
            cartonCBMRuleDto.AddRange(TransferCartonCBMRules.Select(x => x.Model));
            Model.CartonCBMRules = cartonCBMRuleDto;

            // Relies on InitCustomDictionaries and InitCustomFields having set these collections.
            // Both methods always assign a collection, even for null input.
            Model.CustomDictionaries = CustomDictionaries.Select(x => x.Model).ToList();
            Model.CustomFields = CustomFields.Select(x => x.Model).ToList();

            return Model;
        }

        /// <summary>
        /// Copies values from priceLevel into other levels that still lack a price. Nothing happens
        /// when priceLevel is null or NotRecalculatePriceLevels is set.
        /// </summary>
        public void UpdateEmptyPriceLevels(ItemPriceLevelViewModel priceLevel)
        {
            if (priceLevel == null || _settings.NotRecalculatePriceLevels)
            {
                return;
            }

            // A level is chosen when its selling price is 0 or null, unless the source has no cost
            // basis at all (both costs null, and Percent and PriceBase both 0). Rows flagged
            // IsEmptyItem are chosen regardless. For example, a source with Percent 20 fills a
            // level priced 0, while an all-zero source fills only the empty rows. ToList fixes the
            // set before SetEmptyValues changes any prices.
            foreach (var item in ItemPriceLevels.Where(x =>
                         ((x.SellingPrice == 0 || x.SellingPrice == null) &&
                          !(priceLevel.NetLastCost == null &&
                            priceLevel.NetAvgCost == null &&
                            priceLevel.Percent == 0 &&
                            priceLevel.PriceBase == 0)) || x.IsEmptyItem).ToList())
            {
                item.SetEmptyValues(priceLevel.SellingPrice, priceLevel.NetLastCost, priceLevel.NetAvgCost, priceLevel.Percent, priceLevel.PriceBase);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await _itemEditInitManager.Init(this);
        }

        /// <summary>
        /// Takes a snapshot of Model.UseForReplaceOnSync for CanEditUseForReplaceOnSync to compare
        /// against, then raises that property so the view picks up the change.
        /// </summary>
        public void StoreSavedUseForReplaceOnSync()
        {
            _savedUseForReplaceOnSync = Model.UseForReplaceOnSync;
            RaisePropertyChanged(() => CanEditUseForReplaceOnSync);
        }

        /// <summary>
        /// Writes the backing field instead of the SelectedParentItem property, then raises the
        /// notification itself. Only the property-changed event from the setter path is reproduced.
        /// </summary>
        public void InitSelectedParentItem(ParentItemDto parentItem)
        {
            _selectedParentItem = parentItem;
            RaisePropertyChanged(() => SelectedParentItem);
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            await _itemEditInitManager.Init(this);
            // The item's own settings (size, weight, carrier, work order) come once the model is
            // loaded; the save sends them back with their id.
            await LoadItemSettings();
            return true;
        }

        /// <summary>
        /// The busy indicator is on and IsInitialized is false while the manager reloads. The
        /// finally block always clears the busy state, but if Refresh throws, IsInitialized stays
        /// false.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            try
            {
                Wait();
                IsInitialized = false;

                await _itemEditInitManager.Refresh(this);

                IsInitialized = true;
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Each side panel is destroyed once and set to null, so the null checks make a second call
        /// harmless.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (ItemQuickViewDetailedPanel != null)
            {
                ItemQuickViewDetailedPanel.Destroy();
                ItemQuickViewDetailedPanel = null;
            }

            if (LinkedItemsVendorsPanel != null)
            {
                LinkedItemsVendorsPanel.Destroy();
                LinkedItemsVendorsPanel = null;
            }

            if (ItemListCostHistoryPanel != null)
            {
                ItemListCostHistoryPanel.Destroy();
                ItemListCostHistoryPanel = null;
            }

            if (AssignPriceDetailedPanel != null)
            {
                AssignPriceDetailedPanel.Destroy();
                AssignPriceDetailedPanel = null;
            }
        }

        /// <summary>
        /// Hides the other three side panels so that only the quick view is visible. The panels are
        /// not null-checked, so do not call this after DestroyInternal.
        /// </summary>
        public void ShowItemQuickView(long? itemId)
        {
            LinkedItemsVendorsPanel.IsVisiblePanel = false;
            ItemListCostHistoryPanel.IsVisiblePanel = false;
            AssignPriceDetailedPanel.IsVisiblePanel = false;
            ItemQuickViewDetailedPanel.Show(itemId);
        }

        /// <summary>
        /// Null input is treated as an empty list, which yields an empty collection. The model and
        /// parent are set before Initialize, which runs fire-and-forget through Forget. Selectors
        /// can therefore still be loading when the collection is published.
        /// </summary>
        public void InitCustomDictionaries(IList<CustomDictionaryOrderValueModel> customDictionaryModels)
        {
            var selectors = new List<CustomDictionaryOrderSelectorViewModelViewModel>();
            if (customDictionaryModels == null)
            {
                customDictionaryModels = new List<CustomDictionaryOrderValueModel>();
            }

            foreach (var customDictionaryModel in customDictionaryModels)
            {
                var selector = DependencyLocatorBase.DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();
                selector.Model = customDictionaryModel;
                selector.ParentViewModel = this;
                selector.Initialize().Forget();
                selectors.Add(selector);
            }

            CustomDictionaries = new ObservableCollection<ICustomDictionaryOrderSelectorViewModel>(selectors);
        }

        /// <summary>
        /// Works the same way as InitCustomDictionaries: null becomes empty, each selector gets its
        /// model and parent first, and Initialize is not awaited.
        /// </summary>
        public void InitCustomFields(IList<CustomFieldValueModel> customFieldModels)
        {
            var selectors = new List<CustomFieldOrderSelectorViewModelViewModel>();
            if (customFieldModels == null)
            {
                customFieldModels = new List<CustomFieldValueModel>();
            }

            foreach (var customFieldModel in customFieldModels)
            {
                var selector = DependencyLocatorBase.DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                selector.Model = customFieldModel;
                selector.ParentViewModel = this;
                selector.Initialize().Forget();
                selectors.Add(selector);
            }

            CustomFields = new ObservableCollection<ICustomFieldOrderSelectorViewModel>(selectors);
        }

        /// <summary>
        /// Builds one row per stored barcode and then pads the list to five rows. For example, 2
        /// stored barcodes get 3 blank rows, and 7 stored barcodes are all kept with no blanks
        /// added. Unlike the custom selectors, Initialize is awaited here and the model is assigned
        /// afterwards.
        /// </summary>
        public async Task InitEmptyBarcodes()
        {
            var barcodeViewModels = new List<ItemBarcodeEditViewModel>();

            foreach (var barcode in Model.ItemBarcodes)
            {
                var barcodeViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
                barcodeViewModel.ParentViewModel = this;
                await barcodeViewModel.Initialize();
                barcodeViewModel.Model = barcode;
                barcodeViewModels.Add(barcodeViewModel);
            }

            for (var i = barcodeViewModels.Count; i < 5; i++)
            {
                var barcodeViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
                barcodeViewModel.ParentViewModel = this;
                await barcodeViewModel.Initialize();
                // Blank rows take the current Id, which is null for a new item, and default to
                // CreateInOtherSystems = true.
                barcodeViewModel.Model = new ItemBarcodeDto { ItemId = Id, CreateInOtherSystems = true };
                barcodeViewModels.Add(barcodeViewModel);
            }

            Barcodes = new ObservableRangeCollection<ItemBarcodeEditViewModel>(barcodeViewModels);
        }

        /// <summary>
        /// Acts only when the form-builder setting says SKU is required. A null anywhere in that
        /// settings chain counts as not required.
        /// </summary>
        public async Task CheckRequiredSkuBarcode()
        {
            var isSkuRequired = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.SKU?.IsRequired;
            if (isSkuRequired == true)
            {
                var skuBarcode = Barcodes.FirstOrDefault(x => x.IsSku);
                if (skuBarcode == null)
                {
                    // Reuses the first row with an empty barcode. A new row is added only when
                    // every row already holds a value.
                    skuBarcode = Barcodes.FirstOrDefault(x => string.IsNullOrEmpty(x.Barcode)) ?? await AddBarcode(null);
                    skuBarcode.IsSku = true;
                }

                // Locks the SKU row, whether it already existed or was just marked.
                skuBarcode.LockSku = true;
            }
        }

        /// <summary>
        /// Besides notifying the parent, raises MSRPDiscountPercent so the view recomputes it when
        /// commands refresh.
        /// </summary>
        public override void RaiseCanExecuteChangedParentViewModel()
        {
            ParentViewModel?.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => MSRPDiscountPercent);
        }

        /// <summary>
        /// IsDirty takes the result of this particular base call, so it reflects the latest
        /// model-backed set instead of accumulating over earlier ones. Parent validation is
        /// rechecked only after a change, and only when skipCanExecuteRaise is false.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            IsDirty = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (IsDirty && !skipCanExecuteRaise)
            {
                ParentViewModel?.CheckValidationStatus();
            }

            return IsDirty;
        }

        private void ViewListCostHistory()
        {
            // Id.Value throws for an item that has not been saved yet, so cost history is
            // available only once the item has an id.
            var inputModel = new ItemListCostHistoryInputModel
            {
                ItemId = Id.Value,
                ItemName = Name,
            };
            ItemListCostHistoryPanel.Show(inputModel);
        }

        private void AddNewItemClass(string name)
        {
            // Before the dialog opens, the shared ViewParams clear Id and carry the typed search
            // text under AddNewSearch. The created class is added to the front of the list but not
            // selected.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var item = _navigationExplorer.ShowItemClassEditDialog().GetOutputResult<NameDescriptionDto>();
            if (item != null)
            {
                ItemClasses.Insert(0, item);
            }
        }

        private void AddNewCategory(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var item = _navigationExplorer.ShowCategoryEditDialog().GetOutputResult<CategoryDto>();
            if (item != null)
            {
                Categories.Insert(0, item);
            }
        }

        private void AddNewBrand(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var brand = _navigationExplorer.ShowBrandEditDialog().GetOutputResult<BrandDto>();
            if (brand != null)
            {
                Brands.Insert(0, brand);
            }
        }

        /// <summary>
        /// The dialog returns a DepartmentDto, which is reduced to a NameDto, placed first in the
        /// list and selected immediately.
        /// </summary>
        private void AddNewDepartment(string departmentName)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = departmentName;
            var department = _navigationExplorer.ShowDepartmentEditDialog().GetOutputResult<DepartmentDto>();
            if (department != null)
            {
                var departmentDto = new NameDto { Id = department.Id, Name = department.Name };
                Departments.Insert(0, departmentDto);
                SelectedDepartment = departmentDto;
            }
        }

        /// <summary>
        /// Only Search, Take and Skip are copied into a fresh filter. A Skip of 0 replaces the
        /// list, and any later page is appended. The method returns false when a page comes back
        /// empty.
        /// </summary>
        private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
        {
            var searchModel = new SearchFilterModel { Search = filter.Search, Take = filter.Take, Skip = filter.Skip };

            var searchResult = await _departmentService.Search(searchModel);
            if (filter.Skip == 0)
            {
                Departments = new ObservableRangeCollection<NameDto>(searchResult);
            }
            else
            {
                Departments.AddRange(searchResult);
            }

            return searchResult.Any();
        }

        /// <summary>
        /// Pages through stored files the same way as the department search: the first page
        /// replaces AttachedImages, later pages are appended, and an empty page returns false.
        /// </summary>
        private async Task<bool> SearchImages(SearchFilterModel filter)
        {
            var searchModel = new SearchFilterModel { Search = filter.Search, Take = filter.Take, Skip = filter.Skip };

            var searchResult = await _fileStorageService.Search(searchModel);
            if (filter.Skip == 0)
            {
                AttachedImages = new ObservableRangeCollection<FileModel>(searchResult);
            }
            else
            {
                AttachedImages.AddRange(searchResult);
            }

            return searchResult.Any();
        }
    }
}
