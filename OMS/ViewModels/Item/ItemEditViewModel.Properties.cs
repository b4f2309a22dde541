/*
 * Exposes an item's editable fields to the item edit screen, mostly as pass-through properties
 * over Model. The setters use SetProperty, which writes Model and raises change notices, and
 * validation attributes on them drive the form's rule checks. Some setters do more than store a
 * value: a Name change asks the item service whether the name is unique, and a type change reruns
 * type-dependent setup. CheckItemType loads or clears the non-inventory settings and re-subscribes
 * to edits of them, and SetModel puts a stored copy back into the pane. Many read-only members
 * derive visibility or cost figures from Model and the selected type.
 */
using MireDex.Client.Commands;
using Flurl;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Action = System.Action;
using ItemModel = OMS.Models.Shared.Item.Item.ItemDto;
using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Resources;
using OMS.Models.Shared.Modules;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing;
using OMS.View.Core.Helpers;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ItemCustomer;
using OMS.ViewModels.Item.SubstitutedItem;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.ItemVendor;
using OMS.ViewModels.Item.RelatedItem;
using Size = System.Windows.Size;
using SellingItemModel = OMS.Models.Shared.Item.SellingItem.SellingItemModel;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Item;


namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemModel>,
        IItemPricesParentViewModel,
        IBarcodesOwner,
        ISyncEntityViewModel,
        IIdModel
    {
        #region Commands

        /// <summary>
        /// Hides the image popup by clearing IsImagePopupVisible; the command has no can-execute
        /// check.
        /// </summary>
        public DelegateCommand CloseImagePopupCommand => GetCommand(() => CloseImagePopupCommand, () => { IsImagePopupVisible = false; });

        /// <summary>
        /// Both dimension commands start their async work and discard the task with Forget, so the
        /// command returns at once. The matching Can… delegate decides whether the button is
        /// enabled.
        /// </summary>
        public DelegateCommand GenerateDimensionChildCommand => GetCommand(() => GenerateDimensionChildCommand, () => GenerateDimensionChildAsync().Forget(), CanGenerateDimensionChild);
        public DelegateCommand CopyDimensionToDictionaryCommand => GetCommand(() => CopyDimensionToDictionaryCommand, () => CopyDimensionToDictionaryAsync().Forget(), CanCopyDimensionToDictionary);

        /// <summary>
        /// The async search commands pass null for can-execute, so they stay enabled and receive
        /// the SearchFilterModel typed by the lookup control.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync, null);

        public AsyncDelegateCommand<SearchFilterModel> SearchItemMasterSettingsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemMasterSettingsCommand, SearchItemMasterSettings, null);

        /// <summary>
        /// Runs GenerateItemMasterSettingsDescription as a parameterless async command.
        /// </summary>
        public SimpleAsyncDelegateCommand GenerateItemMasterSettingsDescriptionCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => GenerateItemMasterSettingsDescriptionCommand, GenerateItemMasterSettingsDescription, null);
        #endregion

        #region replaces on Sync
        /// <summary>
        /// Switches the Required rule on SelectedReplaceOnSyncItem on and off; while this is false
        /// an empty selection passes validation.
        /// </summary>
        public bool ReplaceOnSyncIsRequired { get => _replaceOnSyncIsRequired; set => SetProperty(() => ReplaceOnSyncIsRequired, ref _replaceOnSyncIsRequired, value); }

        /// <summary>
        /// Candidate selling items offered for the replace-on-sync choice; replacing the whole
        /// collection raises one change notice.
        /// </summary>
        public OMS.Utils.ObservableRangeCollection<OMS.Models.Shared.Item.SellingItem.SellingItemModel> ReplaceOnSyncItems { get => _replaceOnSyncItems; set => SetProperty(() => ReplaceOnSyncItems, ref _replaceOnSyncItems, value); }

        /// <summary>
        /// Required only while ReplaceOnSyncIsRequired is true, through IsEnableValidationProperty.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(ReplaceOnSyncIsRequired))]
        public OMS.Models.Shared.Item.SellingItem.SellingItemModel SelectedReplaceOnSyncItem { get => _selectedReplaceOnSyncItem; set => SetProperty(() => SelectedReplaceOnSyncItem, ref _selectedReplaceOnSyncItem, value); }
        #endregion

        #region SyncData

        /// <summary>
        /// Fixed to Item so sync code that handles several entity types can tell which kind this
        /// pane edits.
        /// </summary>
        public BusinessObjectType BusinessObjectType => BusinessObjectType.Item;

        /// <summary>
        /// Sync status and last sync date are kept in view-model fields, not in Model, and raise
        /// change notices when set.
        /// </summary>
        public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }

        public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }
        #endregion

        #region AssignPriceDetailedPanel
        /// <summary>
        /// Detailed panel for prices assigned to this item through linked customers; it is assigned
        /// from outside and raises no change notice.
        /// </summary>
        public OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing.AssignPriceDetailedPanelViewModel<ItemLinkedCustomerViewModel, ItemLinkedCustomerDto>
            AssignPriceDetailedPanel
        { get; set; }
        #endregion

        public ItemListCostHistoryViewModel ItemListCostHistoryPanel { get; set; }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// UseSku, IsDimensionItem and the other get-only Model mirrors raise no notice of their
        /// own, so a view refreshes only when code raises one (CheckItemType raises UseSku for the
        /// inventory and assembly types).
        /// </summary>
        public bool IsDimensionItem => Model.IsDimensionItem;

        public LinkedItemsVendorsViewModel LinkedItemsVendorsPanel { get; private set; }

        public bool UseSku => Model.UseSKUForItems;

        /// <summary>
        /// Items that can be picked as this item's parent; the selection is checked by the rules on
        /// SelectedParentItem.
        /// </summary>
        public OMS.Utils.ObservableRangeCollection<OMS.Models.Shared.Item.Item.ParentItemDto> ParentItems { get => _parentItems; set => SetProperty(() => ParentItems, ref _parentItems, value); }

        /// <summary>
        /// Three action rules run in Order 0, 1 and 3: circular dependency, maximum inheritance
        /// depth, then parent type. Each has its own message code and ValidateNullValue off, so a
        /// null selection is not passed to these checks.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateCircleDependencies),
            ValidateNullValue = false,
            ErrorMessageCode = "v_circleDependencies")]
        [ActionRule(Order = 1, Action = nameof(ValidateMaxLevel),
            ValidateNullValue = false,
            ErrorMessageCode = "v_maxInheritanceLevel")]
        [ActionRule(Order = 3, Action = nameof(ValidateParentType),
            ValidateNullValue = false,
            ErrorMessageCode = "v_parentType")]
        public OMS.Models.Shared.Item.Item.ParentItemDto SelectedParentItem { get => _selectedParentItem; set => SetProperty(() => SelectedParentItem, ref _selectedParentItem, value); }

        /// <summary>
        /// Fills SyncRules with the four sync options, but only for inventory or assembly types;
        /// for any other type it returns and leaves SyncRules and SyncAs untouched.
        /// </summary>
        private void UpdateSyncRules()
        {
            if (!SelectedItemType.IsInventoryOrAssembly())
            {
                return;
            }
            SyncRules = new List<ItemSyncRuleType>
                                    {
                                        ItemSyncRuleType.DoNotSync,
                                        ItemSyncRuleType.SyncAsService,
                                        ItemSyncRuleType.SyncAsInventory,
                                        ItemSyncRuleType.SyncAsInventoryAssembly
                                    };
            // For an item without an Id that is not saved yet, when the company syncs inventory as
            // non-inventory, preselects SyncAsService. The list always contains that value, so
            // FirstOrDefault returns it.
            if (!Model.Id.HasValue && CompanySyncInventoryAsNonInventory)
            {
                SyncAs = SyncRules.FirstOrDefault(x => x == ItemSyncRuleType.SyncAsService); ;
            }
        }

        /// <summary>
        /// Rules run in order: form-builder required, at most 31 characters, server uniqueness read
        /// from IsNameUnique, then QbSpecialSymbolsRule.
        /// </summary>
        [FormBuilderRequiredRule("ItemEdit.ItemName.IsRequired", Order = 0)]
        [StringLengthRule(31, null, Order = 1)]
        [ServerUniqueRule(Order = 2, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [QbSpecialSymbolsRule(Order = 3)]
        public override string Name
        {
            get => Model.Name;
            set
            {
                // Writes Model.Name and raises the change first, then starts the uniqueness check.
                // The check runs in the background, so the setter returns before the server
                // replies.
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateName(value);
            }
        }

        /// <summary>
        /// Awaits the service's uniqueness answer for this name, excluding the item's own Id so
        /// saving an existing item under its own name still passes. It then validates Name again so
        /// ServerUniqueRule sees the new flag, and asks the parent to refresh its overall
        /// validation state if the parent is still alive.
        /// </summary>
        public async void ValidateName(string value)
        {
            IsNameUnique = await _itemService.IsNameUniqueAsync(value, Model.Id);
            Validate(() => Name);
            ParentViewModel?.CheckValidationStatus();
        }

        /// <summary>
        /// The setter only stores the flag and raises no notice; ValidateName calls Validate itself
        /// after setting it.
        /// </summary>
        public bool IsNameUnique { get => _isNameUnique; set => _isNameUnique = value; }

        /// <summary>
        /// Set from outside; the view can use it to lock fields of an item that is already in use.
        /// </summary>
        public bool IsItemInUse { get => _isItemInUse; set => SetProperty(() => IsItemInUse, ref _isItemInUse, value); }

        public bool CanChangeCost { get => _canChangeCost; set => SetProperty(() => CanChangeCost, ref _canChangeCost, value); }        

        /// <summary>
        /// Description is required only when the form builder's ItemEdit.Description.IsRequired
        /// setting asks for it, and is capped at 4000 characters.
        /// </summary>
        [FormBuilderRequiredRule("ItemEdit.Description.IsRequired")]
        [StringLengthRule(4000, null, Order = 0)]
        public override string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

        public bool IsParent => Model.IsParent;

        /// <summary>
        /// Length caps differ by field: 5000 for the secondary description and 1000 for the
        /// internal note.
        /// </summary>
        [StringLengthRule(5000, null, Order = 0)]
        public string SecondaryDescription { get => Model.SecondaryDescription; set => SetProperty(() => SecondaryDescription, () => Model.SecondaryDescription, Model, value); }

        public DefaultItemDescriptionType DefaultDescriptionType => Model.DefaultDescriptionType;

        [StringLengthRule(1000, null, Order = 0)]
        public string InternalNote { get => Model.InternalNote; set => SetProperty(() => InternalNote, () => Model.InternalNote, Model, value); }

        public string Keywords => Model.Keywords;

        /// <summary>
        /// Optional or required by form-builder setting, and never negative when given; null passes
        /// the NotNegative rule.
        /// </summary>
        [FormBuilderRequiredRule("ItemEdit.SafetyStock.IsRequired")]
        [NotNegativeRule(Order = 0)]
        public decimal? SafetyStock
        {
            get => Model.SafetyStock;
            set => SetProperty(() => SafetyStock, () => Model.SafetyStock, Model, value);
        }

        [NotNegativeRule(Order = 0)]
        public decimal? ReFillStockQty { get => Model.ReFillStockQty; set => SetProperty(() => ReFillStockQty, () => Model.ReFillStockQty, Model, value); }

        public SafetyStockPoRequestScope? SafetyStockPoRequestScope => Model.SafetyStockPoRequestScope;

        /// <summary>
        /// The not-negative check is turned off while IsNotNew is true, so opening stock is checked
        /// only when IsNotNew is false.
        /// </summary>
        [NotNegativeRule(Order = 0, IsDisableValidationProperty = nameof(IsNotNew))]
        public decimal? OnHand { get => Model.OnHand; set => SetProperty(() => OnHand, () => Model.OnHand, Model, value); }

        /// <summary>
        /// ItemCost is editable, while LandedCost, MSRP and LastLandedCost are read-only mirrors of
        /// Model used in the cost totals below.
        /// </summary>
        public decimal? ItemCost { get => Model.ItemCost; set => SetProperty(() => ItemCost, () => Model.ItemCost, Model, value); }
        public decimal? LandedCost => Model.LandedCost;
        public decimal? MSRP => Model.MSRP;
        /// <summary>
        /// Percent by which the regular selling price is below MSRP. Example: MSRP 200 and a
        /// price-level-A selling price of 150 give (200 − 150) / 200 × 100 = 25.
        /// </summary>
        public decimal? MSRPDiscountPercent
        {
            get
            {
                // A null, zero or negative MSRP returns 0 before the division, so the formula
                // below never divides by zero.
                if ((MSRP ?? 0) <= 0)
                {
                    return 0;
                }
                else
                {
                    ItemPriceLevelViewModel regularPriceLevel = ItemPriceLevels?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA && !x.WarehouseId.HasValue);
                    if (regularPriceLevel == null)
                    {
                        regularPriceLevel = ItemPriceLevels?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA);
                    }
                    var priceLevel = regularPriceLevel?.SellingPrice ?? 0;
                    var t = ((MSRP ?? 0) - priceLevel) / (MSRP ?? 0) * 100;
                    return t;
                }
            }
        }
        /// <summary>
        /// Shown unless the loaded settings turn it off; with no settings loaded the default is
        /// true.
        /// </summary>
        public bool ShowMsrp => _settings?.ShowMSRPDiscountPercent ?? true;
        /// <summary>
        /// The MSRP section is hidden for group items even when the setting allows it.
        /// </summary>
        public bool ShowMsrpSection => !IsGroup && ShowMsrp;
        public decimal? LastLandedCost => Model.LastLandedCost;
        public decimal AvgCost { get => Model.AvgCost; set => SetProperty(() => AvgCost, () => Model.AvgCost, Model, value); }
        /// <summary>
        /// Average cost plus landed cost, where a null landed cost counts as 0: 12.50 + null =
        /// 12.50.
        /// </summary>
        public decimal TotalAvgCost => AvgCost + (LandedCost ?? 0);
        /// <summary>
        /// Adds item cost and last landed cost, each null counted as 0. Example: 10 + null = 10,
        /// and both null gives 0.
        /// </summary>
        public decimal TotalLastCost
        {
            get
            {
                if (ItemCost is null && LastLandedCost is null)
                {
                    return 0;
                }
                else
                {
                    return (ItemCost ?? 0) + (LastLandedCost ?? 0);
                }
            }
        }
        public decimal? ListCost { get => Model.ListCost; set => SetProperty(() => ListCost, () => Model.ListCost, Model, value); }

        public int? LeadTime => Model.LeadTime;

        /// <summary>
        /// Kept in a view-model field, not in Model.
        /// </summary>
        public bool IgnoreAllDiscountTypes { get => _ignoreAllDiscountTypes; set => SetProperty(() => IgnoreAllDiscountTypes, ref _ignoreAllDiscountTypes, value); }

        /// <summary>
        /// ValidateNullValue is true, so the action also runs for an empty date. The check is that
        /// both discount dates are filled or neither is.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateDiscountPriceFrom), ValidateNullValue = true, ErrorMessage = "Should be filled with both dates")]
        public DateTime? DiscountPriceFrom { get => Model.DiscountPriceFrom; set => SetProperty(() => DiscountPriceFrom, () => Model.DiscountPriceFrom, Model, value); }

        /// <summary>
        /// On top of the both-dates check, DateRangeRule compares DiscountPriceFrom with
        /// DiscountPriceTo and fails when the start is not before the end.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateDiscountPriceTo), ValidateNullValue = true, ErrorMessage = "Should be filled with both dates")]
        [DateRangeRule(Order = 1, ErrorMessage = "Sales price - date starting must be a date before Sales price-date finished", StartDate = "DiscountPriceFrom", EndDate = "DiscountPriceTo")]
        public DateTime? DiscountPriceTo { get => Model.DiscountPriceTo; set => SetProperty(() => DiscountPriceTo, () => Model.DiscountPriceTo, Model, value); }
        /// <summary>
        /// The not-negative check is on only for DiscountType.Value. CheckFillingRangeRequiredRule
        /// names both dates and DiscountPrice, and its message is "Field is required."
        /// </summary>
        [NotNegativeRule(Order = 0, IsEnableValidationProperty = nameof(NotNeedDiscountValidation))]
        [CheckFillingRangeRequiredRule(Order = 1, ErrorMessage = "Field is required.", StartDate = "DiscountPriceFrom", EndDate = "DiscountPriceTo", Discount = "DiscountPrice")]
        public decimal? DiscountPrice { get => Model.DiscountPrice; set => SetProperty(() => DiscountPrice, () => Model.DiscountPrice, Model, value); }
        /// <summary>
        /// True when the discount is a fixed value; despite the name, this enables the NotNegative
        /// rule on DiscountPrice.
        /// </summary>
        public bool NotNeedDiscountValidation => DiscountType == DiscountType.Value;
        public DiscountType DiscountType => Model.DiscountPriceType;

        [FormBuilderRequiredRule("ItemEdit.ManufacturerPartNumber.IsRequired")]
        [StringLengthRule(255, null, Order = 0)]
        public string ManufacturerPartNumber { get => Model.ManufacturerPartNumber; set => SetProperty(() => ManufacturerPartNumber, () => Model.ManufacturerPartNumber, Model, value); }

        /// <summary>
        /// A change of type runs SelectedItemTypeAsync(true) only when SetProperty reports the
        /// value actually changed, so assigning the same type again does nothing more.
        /// </summary>
        [RequiredRule(Order = 0)]
        public ItemType SelectedItemType
        {
            get => Model.Type;
            set { if (SetProperty(() => SelectedItemType, () => Model.Type, Model, value)) SelectedItemTypeAsync(true); }
        }

        public ObservableCollection<OMS.ViewModels.Core.CustomDictionary.ICustomFieldOrderSelectorViewModel> CustomFields { get => _customFields; set => SetProperty(() => CustomFields, ref _customFields, value); }

        public ObservableCollection<OMS.ViewModels.Core.CustomDictionary.ICustomDictionaryOrderSelectorViewModel> CustomDictionaries { get => _customDictionaries; set => SetProperty(() => CustomDictionaries, ref _customDictionaries, value); }

        /// <summary>
        /// The item types offered in the type selector, set from outside.
        /// </summary>
        public List<ItemType> ItemTypes
        {
            get => _itemTypes;
            set => SetProperty(() => ItemTypes, ref _itemTypes, value);
        }

        /// <summary>
        /// Borrowed from the parent view model; null once the parent is gone or not set.
        /// </summary>
        public AttachFilesListViewModel AttachFilesList => ParentViewModel?.AttachFilesList;

        #region Item type settings
        /// <summary>
        /// The company's non-inventory settings, loaded while the item is of a non-inventory type.
        /// </summary>
        public NonInventoryMasterSettingsDto NonInventorySettings { get; set; }

        /// <summary>
        /// Copy of the settings as loaded, to compare later edits against.
        /// </summary>
        public NonInventoryMasterSettingsDto OldNonInventorySettings { get; set; }

        /// <summary>
        /// Company settings; CheckItemType clears NonInventorySettings only when this is non-null.
        /// </summary>
        public CompanyMasterSettingsDto CompanyMasterSettings { get; set; }

        /// <summary>
        /// Runs in this order: drop the old subscription to non-inventory settings edits, load or
        /// clear NonInventorySettings, subscribe again for non-inventory types, then set the type
        /// flags. Unregistering first means repeated calls do not add a second handler.
        /// </summary>
        public async void CheckItemType(bool loadSettings = true)
        {
            //stop listen messages from not inventory settings
            _messageBroker.Unregister<EditedMessageBase<NotInventorySettingsModel>>(this);

            //we should load notInventory settings if model type is not inventory
            if (loadSettings && Model.Type.IsNonInventory())
            {
                // The type is checked again after the await because the user may pick another type
                // while the settings load; a stale result is then dropped.
                var resolve = await _companyMasterSettingsService.GetCurrentSettingsAsync();
                //we should check type selection because when we select other type during resolve process we should not set oldNonSettings
                if (resolve != null && Model.Type.IsNonInventory())
                {
                    NonInventorySettings = resolve.NonInventoryMasterSettingsDto;
                    // Takes a separate copy through the copy constructor so later edits to
                    // NonInventorySettings can be compared with the loaded values.
                    OldNonInventorySettings = new NonInventoryMasterSettingsDto(NonInventorySettings);
                }
            }
            else if (loadSettings && CompanyMasterSettings != null)
            {
                //we should clear non inventory settings
                //if we change item type to item inventory
                NonInventorySettings = null;
            }

            //listen if the if non inventory message is changed
            if (Model.Type.IsNonInventory())
            {
                // While the type is non-inventory, each edited-settings message replaces both the
                // live settings and the copy kept for comparison; a message whose target is not a
                // NonInventoryMasterSettingsDto is ignored.
                _messageBroker.Register<EditedMessageBase<NotInventorySettingsModel>>(this, async message =>
                {
                    var settingsModel = message.Target<NonInventoryMasterSettingsDto>();
                    if (settingsModel != null)
                    {
                        NonInventorySettings = settingsModel;
                        OldNonInventorySettings = new NonInventoryMasterSettingsDto(NonInventorySettings);
                    }
                }, true, true);
            }

            // Inventory and assembly types only refresh UseSku. Raw material and make-package set
            // their Model flag to true and raise its change, and this method never sets those
            // flags back to false.
            switch (SelectedItemType)
            {
                case ItemType.InventoryItem:
                case ItemType.InventoryPartAssembly:
                case ItemType.AssemblyItem:
                    {
                        RaisePropertyChanged(() => UseSku);
                        break;
                    }
                case ItemType.RawMaterial:
                    {
                        Model.IsRawMaterial = true;
                        RaisePropertyChanged(() => IsRawMaterial);
                        break;
                    }
                case ItemType.MakePackage:
                    {
                        Model.IsPackage = true;
                        RaisePropertyChanged(() => IsPackage);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Same test as IsGroup further down; both read SelectedItemType.
        /// </summary>
        public bool IsGroupItemType => SelectedItemType == ItemType.Group;
        #endregion

        #region Setting
        public bool IsRawMaterial => Model.IsRawMaterial;

        public bool IsPackage => Model.IsPackage;

        public bool LineProduction { get => Model.LineProduction; set => SetProperty(() => LineProduction, () => Model.LineProduction, Model, value); }

        public bool CreateInOtherSystems { get => Model.CreateInOtherSystems; set => SetProperty(() => CreateInOtherSystems, () => Model.CreateInOtherSystems, Model, value); }

        public bool CreateAsInventoryInOtherSystems { get => Model.CreateAsInventoryInOtherSystems; set => SetProperty(() => CreateAsInventoryInOtherSystems, () => Model.CreateAsInventoryInOtherSystems, Model, value); }

        public bool SyncGeneratedBarcodes { get => Model.SyncGeneratedBarcodes; set => SetProperty(() => SyncGeneratedBarcodes, () => Model.SyncGeneratedBarcodes, Model, value); }

        public bool UseSourceBarcodesOnly { get => Model.UseSourceBarcodesOnly; set => SetProperty(() => UseSourceBarcodesOnly, () => Model.UseSourceBarcodesOnly, Model, value); }

        public bool FastProductionFlow { get => Model.FastProductionFlow; set => SetProperty(() => FastProductionFlow, () => Model.FastProductionFlow, Model, value); }

        public bool ShowSingleOnShippingSchedule { get => Model.ShowSingleOnShippingSchedule; set => SetProperty(() => ShowSingleOnShippingSchedule, () => Model.ShowSingleOnShippingSchedule, Model, value); }


        public bool DoNotShowOnPointOfSale { get => Model.DoNotShowOnPointOfSale; set => SetProperty(() => DoNotShowOnPointOfSale, () => Model.DoNotShowOnPointOfSale, Model, value); }

        /// <summary>
        /// DoNotShowOnComparisonScreen and HideOnBulkPurchasing live in view-model fields, unlike
        /// the Model-backed flags around them.
        /// </summary>
        public bool DoNotShowOnComparisonScreen { get => _doNotShowOnComparisonScreen; set => SetProperty(() => DoNotShowOnComparisonScreen, ref _doNotShowOnComparisonScreen, value); }

        public bool HideOnBulkPurchasing { get => _hideOnBulkPurchasing; set => SetProperty(() => HideOnBulkPurchasing, ref _hideOnBulkPurchasing, value); }

        public bool AlwaysMakeNewOnPointOfSale { get => Model.AlwaysMakeNewOnPointOfSale; set => SetProperty(() => AlwaysMakeNewOnPointOfSale, () => Model.AlwaysMakeNewOnPointOfSale, Model, value); }

        public bool Trackable { get => Model.Trackable; set => SetProperty(() => Trackable, () => Model.Trackable, Model, value); }

        /// <summary>
        /// Visibility of the serial number and lot number settings is set from outside; it is not
        /// derived from the item type here.
        /// </summary>
        public bool ShowSerializedItemSetting { get => _showSerializedItemSetting; set => SetProperty(() => ShowSerializedItemSetting, ref _showSerializedItemSetting, value); }

        public bool EnableSerializedNumberForAllInventoryItems { get => _enableSerializedNumberForAllInventoryItems; set => SetProperty(() => EnableSerializedNumberForAllInventoryItems, ref _enableSerializedNumberForAllInventoryItems, value); }


        public bool LotNumberedItem { get => Model.LotNumberedItem; set => SetProperty(() => LotNumberedItem, () => Model.LotNumberedItem, Model, value); }

        public bool LotNumberedExpirationDateItem { get => Model.LotNumberedExpirationDateItem; set => SetProperty(() => LotNumberedExpirationDateItem, () => Model.LotNumberedExpirationDateItem, Model, value); }

        public bool ShowLotNumberSettings { get => _showLotNumberSettings; set => SetProperty(() => ShowLotNumberSettings, ref _showLotNumberSettings, value); }

        public bool EnableExpirationDateForLotNumberedItems { get => _enableExpirationDateForLotNumberedItems; set => SetProperty(() => EnableExpirationDateForLotNumberedItems, ref _enableExpirationDateForLotNumberedItems, value); }

        /// <summary>
        /// How purchase order requests for this item are merged into purchase orders, stored on
        /// Model.
        /// </summary>
        public MergeMode MergePurchaseOrderRequestsToPurchaseOrderMode { get => Model.MergePurchaseOrderRequestsToPurchaseOrderMode; set => SetProperty(() => MergePurchaseOrderRequestsToPurchaseOrderMode, () => Model.MergePurchaseOrderRequestsToPurchaseOrderMode, Model, value); }

        public bool HasProductionRequests => Model.HasProductionRequests;

        public bool IsAssemblyIsUse => Model.IsAssemblyIsUse;

        public bool IsDimensionSet => Model.IsDimensionSet;

        public bool CanChangeBillOfMaterials { get => _canChangeBillOfMaterials; set => SetProperty(() => CanChangeBillOfMaterials, ref _canChangeBillOfMaterials, value); }

        public AcknowledgementType AcknowledgementType => Model.AcknowledgementType;

        public bool Orderable => Model.Orderable;

        public bool UseForReplaceOnSync { get => Model.UseForReplaceOnSync; set => SetProperty(() => UseForReplaceOnSync, () => Model.UseForReplaceOnSync, Model, value); }
        /// <summary>
        /// Editable only when the saved replace-on-sync flag is false and the current user is a
        /// super admin; with no current user it is false. It reads the stored field, not the live
        /// value, and resolves the user from the container on every read.
        /// </summary>
        public bool CanEditUseForReplaceOnSync => _savedUseForReplaceOnSync is false && (DependencyLocatorBase.DependencyContainer.Resolve<CurrentUserViewModel>().CurrentUser?.IsSuperAdmin ?? false);
        public bool StockItem => Model.StockItem;

        public bool ExcludeFromSafetyStockNotifications => Model.ExcludeFromSafetyStockNotifications;

        /// <summary>
        /// The setter does not write Model; it passes the value to VerifyItemDeactivation.
        /// </summary>
        public bool IsInactive
        {
            get => Model.IsInactive;
            set => VerifyItemDeactivation(value);
        }

        public bool IsMisc => Model.IsMisc;

        public bool IsHeader => Model.IsHeader;

        /// <summary>
        /// This property represent Size visibility.
        /// </summary>
        public bool ShowSize { get; set; }

        /// <summary>
        /// This property represent Color visibility.
        /// </summary>
        public bool ShowColor { get; set; }

        #endregion

        /// <summary>
        /// Barcodes for this item as edit view models, replaced as a whole collection.
        /// </summary>
        public OMS.Utils.ObservableRangeCollection<ItemBarcodeEditViewModel> Barcodes { get => _barcodes; set => SetProperty(() => Barcodes, ref _barcodes, value); }

        public List<ItemDimensionViewModel> Dimensions
        {
            get => _dimensions;
            set => SetProperty(() => Dimensions, ref _dimensions, value);
        }

        public bool IsInventory { get => _isInventory; set => SetProperty(() => IsInventory, ref _isInventory, value); }

        public bool IsNonInventory { get => _isNonInventory; set => SetProperty(() => IsNonInventory, ref _isNonInventory, value); }

        public bool IsService { get => _isService; set => SetProperty(() => IsService, ref _isService, value); }

        public bool IsCopyItem { get => _isCopyItem; set => SetProperty(() => IsCopyItem, ref _isCopyItem, value); }

        /// <summary>
        /// Read-only view of _archiveItemId; no setter in this part.
        /// </summary>
        public Guid? ArchiveItemId => _archiveItemId;

        /// <summary>
        /// The master id of the stored item, taken over from the item after each save.
        /// </summary>
        public Guid? MasterGuid { get; set; }

        /// <summary>
        /// The stored copies of the items this pane has saved, by id.
        /// </summary>
        public ItemRepository ItemRepository { get; } = new ItemRepository();

        /// <summary>
        /// Puts a stored copy of the item in the pane (after a save) as loading does: units of measure
        /// first, then the model, then the saved replace-on-sync flag.
        /// </summary>
        public void SetModel(ItemModel model)
        {
            // Units of measure are applied before Model is replaced, so code that reacts to the
            // new model sees the loaded units.
            ApplyLoadedItemUom(model);
            Model = model;
            StoreSavedUseForReplaceOnSync();
        }

        /// <summary>
        /// Inverse of CanUseInventory for bindings that need the negated value.
        /// </summary>
        public bool CannotUseInventory => !CanUseInventory;
        /// <summary>
        /// The inventory tab also shows for non-inventory types when units of measure are enabled.
        /// </summary>
        public bool ShowInventoryTab => CanUseInventory || CanUseUnitOfMeasure;
        public bool CanUseInventory => SelectedItemType.IsInventoryOrAssembly();
        public bool IsGroup => SelectedItemType == ItemType.Group;
        public bool IsAssemblyItem => SelectedItemType == ItemType.AssemblyItem;
        /// <summary>
        /// Groups are available only for the AssemblyItem and Group types.
        /// </summary>
        public bool CanUseGroups => SelectedItemType == ItemType.AssemblyItem || SelectedItemType == ItemType.Group;
        /// <summary>
        /// Kept in a field and set from outside to lock the type selector.
        /// </summary>
        public bool CannotChangeItemType { get => _cannotChangeItemType; set => SetProperty(() => CannotChangeItemType, ref _cannotChangeItemType, value); }
        /// <summary>
        /// Bound to the type drop-down's open state so code can open or close it.
        /// </summary>
        public bool IsItemTypeDropDownOpen
        {
            get => _isItemTypeDropDownOpen;
            set => SetProperty(() => IsItemTypeDropDownOpen, ref _isItemTypeDropDownOpen, value);
        }

        /// <summary>
        /// The income, asset and sold account lists supply the choices for the three account
        /// selectors below.
        /// </summary>
        public OMS.Utils.ObservableRangeCollection<ChartOfAccountShortInfoDto> IncomeAccounts { get => _incomeAccounts; set => SetProperty(() => IncomeAccounts, ref _incomeAccounts, value); }

        public OMS.Utils.ObservableRangeCollection<ChartOfAccountShortInfoDto> AssetAccounts { get => _assetAccounts; set => SetProperty(() => AssetAccounts, ref _assetAccounts, value); }

        /// <summary>
        /// Each account is required unless its NotNeed… flag is true; the three flags are separate
        /// fields, so one account can be optional while another stays required.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedAssetAccount))]
        public ChartOfAccountShortInfoDto SelectedAssetAccount { get => Model.AssetChartOfAccount; set => SetProperty(() => SelectedAssetAccount, () => Model.AssetChartOfAccount, Model, value); }

        public bool NotNeedAssetAccount { get => _notNeedAssetAccount; set => SetProperty(() => NotNeedAssetAccount, ref _notNeedAssetAccount, value); }

        public bool NotNeedIncomeAccount { get => _notNeedIncomeAccount; set => SetProperty(() => NotNeedIncomeAccount, ref _notNeedIncomeAccount, value); }

        public bool NotNeedSoldAccount { get => _notNeedSoldAccount; set => SetProperty(() => NotNeedSoldAccount, ref _notNeedSoldAccount, value); }

        /// <summary>
        /// Hides the account selectors; it does not change their required rules.
        /// </summary>
        public bool HideAccounts { get => _hideAccounts; set => SetProperty(() => HideAccounts, ref _hideAccounts, value); }

        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedIncomeAccount))]
        public ChartOfAccountShortInfoDto SelectedIncomeAccount { get => Model.IncomeChartOfAccount; set => SetProperty(() => SelectedIncomeAccount, () => Model.IncomeChartOfAccount, Model, value); }

        public OMS.Utils.ObservableRangeCollection<ChartOfAccountShortInfoDto> SoldAccounts { get => _soldAccounts; set => SetProperty(() => SoldAccounts, ref _soldAccounts, value); }

        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedSoldAccount))]
        public ChartOfAccountShortInfoDto SelectedSoldAccount { get => Model.SoldChartOfAccount; set => SetProperty(() => SelectedSoldAccount, () => Model.SoldChartOfAccount, Model, value); }

        #region UnitOfMeasure
        /// <summary>
        /// Company default units for weight and for item, purchase, selling and meter sizes, held
        /// in fields and raising change notices.
        /// </summary>
        public UnitOfMeasureDto CompanySettingsWeightUom { get => _companySettingsWeightUom; set => SetProperty(() => CompanySettingsWeightUom, ref _companySettingsWeightUom, value); }
        public UnitOfMeasureDto CompanySettingsItemSizeUom { get => _companySettingsItemSizeUom; set => SetProperty(() => CompanySettingsItemSizeUom, ref _companySettingsItemSizeUom, value); }
        public UnitOfMeasureDto CompanySettingsPurchaseSizeUom { get => _companySettingsPurchaseSizeUom; set => SetProperty(() => CompanySettingsPurchaseSizeUom, ref _companySettingsPurchaseSizeUom, value); }
        public UnitOfMeasureDto CompanySettingsSellingSizeUom { get => _companySettingsSellingSizeUom; set => SetProperty(() => CompanySettingsSellingSizeUom, ref _companySettingsSellingSizeUom, value); }
        public UnitOfMeasureDto CompanySettingsMeterSizeUom { get => _companySettingsMeterSizeUom; set => SetProperty(() => CompanySettingsMeterSizeUom, ref _companySettingsMeterSizeUom, value); }
        #endregion
        /// <summary>
        /// Only code inside this class can change it.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Held through a weak reference, so the edit pane does not keep its parent alive; the
        /// getter returns null once the target is gone or was never set.
        /// </summary>
        public ItemViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new OMS.Shared.Common.WeakReferenceEx<ItemViewModel>(value);
        }

        /// <summary>
        /// Sub-editors for dimensions, modules, vendors, customers, related and substituted items,
        /// set once and read-only afterwards.
        /// </summary>
        public DimensionsEditViewModel DimensionsEdit { get; }
        public ModulesViewModel ModulesViewModel { get; }
        public LinkedItemVendorsEditViewModel LinkedItemVendorsEdit { get; }

        public ItemLinkedCustomersListViewModel ItemLinkedCustomersListViewModel { get; }
        public RelatedItemsEditViewModel RelatedItemsEdit { get; }
        public SubstitutedItemsEditViewModel SubstitutedItemsEdit { get; }

        /// <summary>
        /// Tax codes offered for SelectedTaxCode.
        /// </summary>
        public OMS.Utils.ObservableRangeCollection<TaxCodeDto> TaxCodes { get => _taxCodes; set => SetProperty(() => TaxCodes, ref _taxCodes, value); }

        #region Company settings
        /// <summary>
        /// Company sync settings copied onto the pane; UpdateSyncRules reads
        /// CompanySyncInventoryAsNonInventory for new items.
        /// </summary>
        public bool CompanySyncAssemblyAsNonInventory { get; set; }

        public bool CompanySyncInventoryAsNonInventory { get; set; }

        public bool CompanyAutoUpdateSellingPriceIfItemPriceIsBasedOnListCost { get; set; }
        #endregion

        /// <summary>
        /// Turns off the tax code requirement. Group items are always exempt; other items are
        /// exempt only when SupportTax is false.
        /// </summary>
        public bool IsDisableValidationSelectedTaxCode
        {
            get
            {
                var result = false;
                if (!IsGroup)
                {
                    result = !SupportTax;
                }
                else
                {
                    result = true;
                }

                return result;
            }
        }

        /// <summary>
        /// Required only for a non-group item while tax is supported, as decided by
        /// IsDisableValidationSelectedTaxCode.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(IsDisableValidationSelectedTaxCode))]
        public TaxCodeDto SelectedTaxCode
        {
            get => Model.TaxCode;
            set => SetProperty(() => SelectedTaxCode, () => Model.TaxCode, Model, value);
        }

        public bool SupportTax { get; set; }

        /// <summary>
        /// The tax fields are usable only with tax support and not for other-charge items.
        /// </summary>
        public bool CanUseTax => SupportTax && Model.Type != ItemType.OtherChargeItem;

        public ObservableCollection<BrandDto> Brands
        {
            get => _brands;
            set => SetProperty(() => Brands, ref _brands, value);
        }

        /// <summary>
        /// The brand selection is stored directly as Model.Brands; whether it is required depends
        /// on the form-builder setting.
        /// </summary>
        [FormBuilderRequiredRule("ItemEdit.Brand.IsRequired")]
        public List<BrandDto> SelectedBrands
        {
            get => Model.Brands;
            set => SetProperty(() => SelectedBrands, () => Model.Brands, Model, value);
        }

        public ObservableCollection<NameDescriptionDto> DynamicDictionaries { get => _dynamicDictionaries; set => SetProperty(() => DynamicDictionaries, ref _dynamicDictionaries, value); }
        /// <summary>
        /// Read-only: the dynamic dictionary selection comes straight from Model with no setter
        /// here.
        /// </summary>
        public List<NameDescriptionDto> SelectedDynamicDictionaries
        {
            get => Model.DynamicDictionaryItems;
        }

        /// <summary>
        /// Colors and Sizes hold the choices; the selected lists are stored on Model.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> Colors { get => _colors; set => SetProperty(() => Colors, ref _colors, value); }
        public List<NameDescriptionDto> SelectedColors
        {
            get => Model.Colors;
            set => SetProperty(() => SelectedColors, () => Model.Colors, Model, value);
        }

        public ObservableCollection<NameDescriptionDto> Sizes { get => _sizes; set => SetProperty(() => Sizes, ref _sizes, value); }
        public List<NameDescriptionDto> SelectedSizes { get => Model.Sizes; set => SetProperty(() => SelectedSizes, () => Model.Sizes, Model, value); }

        /// <summary>
        /// Contains name of current dynamic dictionary
        /// </summary>
        public string DynamicDictionaryName { get; set; }

        /// <summary>
        /// Shows or hides the dynamic dictionary field named by DynamicDictionaryName; set from
        /// outside.
        /// </summary>
        public bool ShowDynamicDictionary { get; set; }
    }
}
