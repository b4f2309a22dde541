/*
 * Drives the tabbed editor for one item, both new and existing, and validates and saves it as a
 * whole. CollectSaveProblems walks the item editor and its sub-panels and returns a list of
 * problems, each tagged with a tab. RefreshTabValidation stores that list and raises change
 * notifications for the per-tab error flags, counts, headers and tooltips. Saving refreshes that
 * list and refuses to send anything while it is non-empty. Otherwise it sends every part of the
 * item in one service call, reloads the stored item and runs a continuation that uploads
 * attachments and reloads the editor. The remaining commands put values into the shared ViewParams
 * under fixed keys and then open another screen through a navigation explorer, so each key must be
 * written before its Show call.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Dimension;
using OMS.Domain.Models.RelatedItem;
using OMS.Domain.Models.SubstitutedItem;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Quoting.Models.Enums;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.ExpenseTemplate;
using OMS.ViewModels.Item.Models;
using OMS.ViewModels.Item.ItemCustomer.AssignCustomer;
using OMS.ViewModels.Item.ItemVariation;
using OMS.ViewModels.Item.ItemVariation.DetailedPanels;
using OMS.ViewModels.Item.ItemVendor;
using OMS.ViewModels.Item.Managers;
using OMS.ViewModels.Item.Packaging;
using OMS.ViewModels.Item.Warehouses;
using OMS.ViewModels.SuggestPurchaseOrder.Models;
using OMS.Quoting.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.ViewModels.TransactionPanel.DetailedPanels;

namespace OMS.ViewModels.Item
{
    using Dictionary = OMS.Resources.Dictionary;

    /// <summary>
    /// Tab building and reloading are delegated to ItemInitManager, which receives this instance
    /// and fills ItemEdit, ItemVariations and ExpenseTemplateList through their public setters.
    /// </summary>
    public class ItemViewModel : EditViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ItemService _itemService;
        private readonly ItemGroupService _itemGroupService;
        private readonly ItemBarcodeService _itemBarcodeService;
        private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
        private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Does the work for InitializeInternal, RefreshDataInternal and InitTabViewModels, always
        /// with this view model as the argument.
        /// </summary>
        private readonly ItemInitManager _itemInitManager;
        private readonly MessageDialog _messageDialog;

        /// <summary>
        /// Backing field for ItemVariations; the private Save reads it directly and sends null
        /// variations when it is unset.
        /// </summary>
        private ItemVariationsEditViewModel _itemVairationsViewModel;
        /// <summary>
        /// The editor opens on the General tab until something assigns SelectedTabIndex.
        /// </summary>
        private ItemTab _selectedTabIndex = ItemTab.General;
        private bool _isView;
        /// <summary>
        /// Set in InitializeInternal from whether an Id arrived in the view params; the
        /// continuation uses it to tell an update from a first save.
        /// </summary>
        private bool _isNew;
        private ItemEditViewModel _itemEditViewModel;
        private ExpenseTemplateListViewModel _expenseTemplateList;
        private GroupItemTab _groupTabIndex;

        public DelegateCommand OpenItemOverViewCommand =>
            GetCommand(() => OpenItemOverViewCommand, ShowItemOverView);

        public DelegateCommand OpenTransactionHistoryCommand => GetCommand(() => OpenTransactionHistoryCommand, OpenTransactionHistory);

        public DelegateCommand CopyItemCommand => GetCommand(() => CopyItemCommand, CopyItem);

        public DelegateCommand SaveReportCommand => GetCommand(() => SaveReportCommand, SaveReport);

        public DelegateCommand CreateNewPoCommand => GetCommand(() => CreateNewPoCommand, CreateNewPo);

        public DelegateCommand InventoryAdjustmentItemCommand => GetCommand(() => InventoryAdjustmentItemCommand, InventoryAdjustment);

        public DelegateCommand SuggestPoCommand => GetCommand(() => SuggestPoCommand, SuggestPo);

        public DelegateCommand CreatePoRequestsCommand => GetCommand(() => CreatePoRequestsCommand, CreatePoRequests);

        public DelegateCommand OrderItemsToStockCommand => GetCommand(() => OrderItemsToStockCommand, OrderItemsToStock);

        public DelegateCommand CheckQuotePricesCommand => GetCommand(() => CheckQuotePricesCommand, CheckQuotePrices);

        public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);

        /// <summary>
        /// Opens the change log for this item by its Id and type; the command is disabled while the
        /// item is new, since an unsaved item has no log.
        /// </summary>
        public DelegateCommand ShowLogsCommand => GetCommand(() => ShowLogsCommand, () =>
        {
            TransactionLogsDetailedPanel.Show(new NameDto { Id = Id, BusinessObjectType = BusinessObjectType.Item });
        }, () => !IsNew);

        /// <summary>
        /// Only stores dependencies and assigns the shared panels to their properties; no data is
        /// loaded here, because that happens in InitializeInternal through the init manager.
        /// </summary>
        public ItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            ItemService itemService,
            ItemGroupService itemGroupService,
            ItemBarcodeService itemBarcodeService,
            NavigationExplorer navigationExplorer,
            LinkedItemsVendorsViewModel linkedItemsVendorsViewModel,
            ItemCustomer.AssignCustomer.LinkedItemsCustomersViewModel linkedItemsCustomersViewModel,
            Messenger messenger,
            MessageDialog messageDialog,
            NavigationManager navigationManager,
            PurchaseOrderRequestService purchaseOrderRequestService,
            QuotingNavigationExplorer quotingNavigationExplorer,
            ReportDataSourceService reportService,
            DialogHelper dialogHelper,
            AttachFilesListViewModel attachFilesListViewModel,
            ItemVariationsAdditionalChargeDetailedPanelViewModel additionalChargePanelViewModel,
            CompanySettingsProvider companySettingsProvider,
            TransactionLogsDetailedPanelViewModel transactionLogsDetailedPanelViewModel,
            ItemInitManager itemInitManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _itemGroupService = itemGroupService;
            _itemBarcodeService = itemBarcodeService;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
            _purchaseOrderRequestService = purchaseOrderRequestService;
            _quotingNavigationExplorer = quotingNavigationExplorer;
            _reportService = reportService;
            _dialogHelper = dialogHelper;
            LinkedItemsVendorsPanel = linkedItemsVendorsViewModel;
            LinkedItemsCustomersPanel = linkedItemsCustomersViewModel;
            AttachFilesList = attachFilesListViewModel;
            AdditionalChargePanelViewModel = additionalChargePanelViewModel;
            _companySettingsProvider = companySettingsProvider;
            TransactionLogsDetailedPanel = transactionLogsDetailedPanelViewModel;
            _itemInitManager = itemInitManager;
        }

        /// <summary>
        /// The command passes the hosting child control to Delete, which navigates back through it,
        /// and is enabled only through CanDelete.
        /// </summary>
        public DelegateCommand DeleteCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => DeleteCommand, Delete, CanDelete);

        public bool IsView
        {
            get => _isView;
            set => SetProperty(() => IsView, ref _isView, value);
        }

        public bool IsNew { get => _isNew; set => SetProperty(() => IsNew, ref _isNew, value); }

        /// <summary>
        /// The setter raises the notification even when the value is unchanged. That lets
        /// EnsureValidForSave re-select the current tab and still notify the view.
        /// </summary>
        public ItemTab SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                _selectedTabIndex = value;
                RaisePropertyChanged(() => SelectedTabIndex, false, true);
            }
        }

        public GroupItemTab GroupTabIndex => _groupTabIndex;

        public AttachFilesListViewModel AttachFilesList { get; set; }

        public LinkedItemsVendorsViewModel LinkedItemsVendorsPanel { get; private set; }

        public ItemCustomer.AssignCustomer.LinkedItemsCustomersViewModel LinkedItemsCustomersPanel { get; private set; }

        public ItemVariationsAdditionalChargeDetailedPanelViewModel AdditionalChargePanelViewModel { get; set; }

        public TransactionLogsDetailedPanelViewModel TransactionLogsDetailedPanel { get; set; }

        public ItemEditViewModel ItemEdit { get => _itemEditViewModel; set => SetProperty(() => ItemEdit, ref _itemEditViewModel, value); }

        public ItemVariationsEditViewModel ItemVariations { get => _itemVairationsViewModel; set => SetProperty(() => ItemVariations, ref _itemVairationsViewModel, value); }

        public ExpenseTemplateListViewModel ExpenseTemplateList { get => _expenseTemplateList; set => SetProperty(() => ExpenseTemplateList, ref _expenseTemplateList, value); }

        /// <summary>
        /// False until the item editor exists, and false for service items, so variations are
        /// editable only for non-service types.
        /// </summary>
        public bool CanEditVariations =>
            ItemEdit != null && (ItemEdit?.SelectedItemType ?? ItemType.Master) != ItemType.Service;

        protected override string TitlePattern => "Item: {0}";

        /// <summary>
        /// Expense templates need a loaded editor, a non-service type, a saved item (an Id) and a
        /// built template list; any one failing hides them.
        /// </summary>
        public bool CanShowExpenseTemplates
        {
            get
            {
                return ItemEdit != null
                    && ItemEdit.SelectedItemType != ItemType.Service
                    && Id.HasValue
                    && ExpenseTemplateList != null;
            }
        }

        /// <summary>
        /// Taken from the copy model in InitViewParamsInternal; it stays null when the editor is
        /// not opened as a copy.
        /// </summary>
        public long? OriginalId { get; set; }

        public bool IsCopyItem { get; set; }

        public ItemDto CopyModel { get; set; }

        public InitNewItemModel ItemInputModel { get; set; }

        public ItemType RequestedItemType { get; set; }

        /// <summary>
        /// Rebuilds the tab view models through the init manager without reloading the rest of the
        /// editor.
        /// </summary>
        private Task InitTabViewModels()
        {
            return _itemInitManager.InitTabViewModels(this);
        }

        /// <summary>
        /// Re-evaluates command availability, the variations flag and the stored problem list
        /// together, so the buttons and tab headers agree after an edit.
        /// </summary>
        public void CheckValidationStatus()
        {
            RaiseCanExecuteChanged();
            RaisePropertyChanged(() => CanEditVariations, false, true);
            RefreshTabValidation();
        }

        /// <summary>
        /// True when the item would pass all save validation.
        /// </summary>
        public bool CanSave()
        {
            // Builds a fresh problem list without storing it, so calling this does not update the
            // tab headers or tooltips.
            return CollectSaveProblems().Count == 0;
        }

        public async Task<bool> Save()
        {
            // Save(null) resolves to the protected override with a null window. A call from
            // outside therefore also refreshes validation, saves, and shows the problem prompt on
            // failure.
            return await Save(null);
        }

        /// <summary>
        /// Starts empty, so before the first refresh no tab shows an error and the private Save
        /// does not block.
        /// </summary>
        private IList<ItemSaveProblem> _saveProblems = new List<ItemSaveProblem>();

        // Guided checklist: the status of everything blocking a save, collected per tab at once.
        public IList<ItemSaveProblem> SaveProblems
        {
            get => _saveProblems;
            private set
            {
                // Replacing the list is the only way the per-tab properties change, so the setter
                // re-raises all of them.
                _saveProblems = value;
                RaiseTabValidationChanged();
            }
        }

        /// <summary>
        /// Only six tabs get a flag. Problems on the Related, Substitute and Warehouses tabs still
        /// count in SaveProblems, block the save and appear in the save prompt.
        /// </summary>
        public bool HasGeneralErrors => SaveProblems.Any(x => x.Tab == ItemTab.General);

        public bool HasPricingErrors => SaveProblems.Any(x => x.Tab == ItemTab.PricingAndUom);

        public bool HasCustomersErrors => SaveProblems.Any(x => x.Tab == ItemTab.Customers);

        public bool HasVendorsErrors => SaveProblems.Any(x => x.Tab == ItemTab.Vendors);

        public bool HasVariationsErrors => SaveProblems.Any(x => x.Tab == ItemTab.ItemVariations);

        public bool HasBarcodesErrors => SaveProblems.Any(x => x.Tab == ItemTab.Barcodes);

        public int GeneralErrorCount => CountFor(ItemTab.General);

        public int PricingErrorCount => CountFor(ItemTab.PricingAndUom);

        public int CustomersErrorCount => CountFor(ItemTab.Customers);

        public int VendorsErrorCount => CountFor(ItemTab.Vendors);

        public int VariationsErrorCount => CountFor(ItemTab.ItemVariations);

        public int BarcodesErrorCount => CountFor(ItemTab.Barcodes);

        /// <summary>
        /// Adds up each problem's Count rather than counting entries. A pricing conflict over three
        /// customers adds 3 to the Customers count, while an empty name list still adds 1.
        /// </summary>
        private int CountFor(ItemTab tab) => SaveProblems.Where(x => x.Tab == tab).Sum(x => x.Count);

        // Tab headers get a problem count appended so the user sees where to go.
        public string GeneralTabHeader => Decorate(OMS.Resources.Dictionary.l_itemTabGeneral, GeneralErrorCount);

        public string PricingTabHeader => Decorate(OMS.Resources.Dictionary.l_itemTabPricingAndUom, PricingErrorCount);

        public string CustomersTabHeader => Decorate(OMS.Resources.Dictionary.l_itemTabCustomers, CustomersErrorCount);

        public string VendorsTabHeader => Decorate(OMS.Resources.Dictionary.l_itemTabVendors, VendorsErrorCount);

        public string VariationsTabHeader => Decorate(OMS.Resources.Dictionary.l_itemTabItemVariations, VariationsErrorCount);

        public string BarcodesTabHeader => Decorate(OMS.Resources.Dictionary.l_itemTabBarcodes, BarcodesErrorCount);

        /// <summary>
        /// With no errors the plain caption is returned. Otherwise the caption and the count are
        /// passed as arguments 0 and 1 to the header format resource; for example, "Customers" with
        /// 3 problems is formatted with ("Customers", 3).
        /// </summary>
        private string Decorate(string caption, int errors)
        {
            return errors > 0 ? string.Format(OMS.Resources.Dictionary.l_itemTabHeaderWithErrors, caption, errors) : caption;
        }

        // Tooltip listing the problems on a tab.
        public string GeneralErrorTooltip => TooltipFor(ItemTab.General);

        public string PricingErrorTooltip => TooltipFor(ItemTab.PricingAndUom);

        public string CustomersErrorTooltip => TooltipFor(ItemTab.Customers);

        public string VendorsErrorTooltip => TooltipFor(ItemTab.Vendors);

        public string VariationsErrorTooltip => TooltipFor(ItemTab.ItemVariations);

        public string BarcodesErrorTooltip => TooltipFor(ItemTab.Barcodes);

        /// <summary>
        /// Joins the messages of one tab with line breaks, so two General problems give a two-line
        /// tooltip. It returns null, not an empty string, when the tab has none.
        /// </summary>
        private string TooltipFor(ItemTab tab)
        {
            var messages = SaveProblems.Where(x => x.Tab == tab).Select(x => x.Message).ToList();

            return messages.Count == 0 ? null : string.Join(System.Environment.NewLine, messages);
        }

        /// <summary>
        /// All 24 per-tab properties are computed from SaveProblems and have no setters, so each
        /// must be raised here by hand. Adding a tab property without adding it here leaves its
        /// binding stale.
        /// </summary>
        private void RaiseTabValidationChanged()
        {
            RaisePropertyChanged(() => HasGeneralErrors, false, true);
            RaisePropertyChanged(() => HasPricingErrors, false, true);
            RaisePropertyChanged(() => HasCustomersErrors, false, true);
            RaisePropertyChanged(() => HasVendorsErrors, false, true);
            RaisePropertyChanged(() => HasVariationsErrors, false, true);
            RaisePropertyChanged(() => HasBarcodesErrors, false, true);

            RaisePropertyChanged(() => GeneralErrorCount, false, true);
            RaisePropertyChanged(() => PricingErrorCount, false, true);
            RaisePropertyChanged(() => CustomersErrorCount, false, true);
            RaisePropertyChanged(() => VendorsErrorCount, false, true);
            RaisePropertyChanged(() => VariationsErrorCount, false, true);
            RaisePropertyChanged(() => BarcodesErrorCount, false, true);

            RaisePropertyChanged(() => GeneralTabHeader, false, true);
            RaisePropertyChanged(() => PricingTabHeader, false, true);
            RaisePropertyChanged(() => CustomersTabHeader, false, true);
            RaisePropertyChanged(() => VendorsTabHeader, false, true);
            RaisePropertyChanged(() => VariationsTabHeader, false, true);
            RaisePropertyChanged(() => BarcodesTabHeader, false, true);

            RaisePropertyChanged(() => GeneralErrorTooltip, false, true);
            RaisePropertyChanged(() => PricingErrorTooltip, false, true);
            RaisePropertyChanged(() => CustomersErrorTooltip, false, true);
            RaisePropertyChanged(() => VendorsErrorTooltip, false, true);
            RaisePropertyChanged(() => VariationsErrorTooltip, false, true);
            RaisePropertyChanged(() => BarcodesErrorTooltip, false, true);
        }

        public void RefreshTabValidation()
        {
            // Re-collect everything once, instead of validating all the same
            // sub-viewmodels in every accessor.
            SaveProblems = CollectSaveProblems();
        }

        /// <summary>
        /// Checks every part of the editor in a fixed order and records one problem per failing
        /// area. The order of the list sets the order of lines in the save prompt and decides which
        /// tab EnsureValidForSave opens when no problem has an action.
        /// </summary>
        private IList<ItemSaveProblem> CollectSaveProblems()
        {
            var problems = new List<ItemSaveProblem>();

            // Without a loaded editor, no other check can run, so the single "not loaded" problem
            // is returned at once.
            if (ItemEdit == null)
            {
                problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabGeneral, OMS.Resources.Dictionary.v_itemSaveNotLoaded));
                return problems;
            }

            // General tab: the item details.
            if (!ItemEdit.IsValid())
            {
                problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabGeneral, OMS.Resources.Dictionary.v_itemSaveDetailsInvalid));
            }
            else if (ItemEdit.SelectedItemType != ItemType.Master)
            {
                // When the details pass IsValid and the item is not a master, only these seven
                // fields are checked through the validation manager, and a problem is added when
                // it reports errors.
                if (ValidationManager.CheckErrors(new System.Linq.Expressions.Expression<Func<object>>[]
                    {
                        () => ItemEdit.Name,
                        () => ItemEdit.ItemCost,
                        () => ItemEdit.DiscountPrice,
                        () => ItemEdit.SelectedDepartment,
                        () => ItemEdit.Description,
                        () => ItemEdit.DiscountPriceFrom,
                        () => ItemEdit.DiscountPriceTo
                    }))
                {
                    problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabGeneral, OMS.Resources.Dictionary.v_itemSaveDetailsInvalid));
                }
            }
            else if (HasUnhandledErrors || HasErrors)
            {
                // A master item that passes IsValid falls back to this view model's own error
                // flags. At most one details problem comes from this chain.
                problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabGeneral, OMS.Resources.Dictionary.v_itemSaveDetailsInvalid));
            }

            // A null list is reported as not loaded, which is a different message from rows that
            // fail validation.
            if (ItemEdit.ItemPriceLevels == null)
            {
                problems.Add(new ItemSaveProblem(ItemTab.PricingAndUom, OMS.Resources.Dictionary.l_itemTabPricingAndUom, OMS.Resources.Dictionary.v_itemSavePriceLevelsNotLoaded));
            }
            else if (ItemEdit.ItemPriceLevels.Any(x => x.HasErrors) || !ItemEdit.ItemPriceLevels.All(x => x.IsValid()))
            {
                problems.Add(new ItemSaveProblem(ItemTab.PricingAndUom, OMS.Resources.Dictionary.l_itemTabPricingAndUom, OMS.Resources.Dictionary.v_itemSavePriceLevelsInvalid));
            }

            // Checked even when the price levels already failed, so the Pricing tab can carry two
            // problems.
            if (!ItemEdit.IsUomSelectorValid())
            {
                problems.Add(new ItemSaveProblem(ItemTab.PricingAndUom, OMS.Resources.Dictionary.l_itemTabPricingAndUom, OMS.Resources.Dictionary.v_itemSaveUomIncomplete));
            }

            // Customers: surface incomplete rows and the pricing conflicts behind the generic
            // "could not be saved" message, and say which customers to fix.
            var customers = ItemEdit.ItemLinkedCustomersListViewModel;
            // Without a customers panel, both customer checks are skipped and the Customers tab
            // shows no problem.
            if (customers != null)
            {
                if (!customers.IsValid())
                {
                    problems.Add(new ItemSaveProblem(ItemTab.Customers, OMS.Resources.Dictionary.l_itemTabCustomers, OMS.Resources.Dictionary.v_itemSaveCustomerRowInvalid));
                }

                if (customers.HasPricingConflicts)
                {
                    // Builds the lead text from the conflicted names. For ["A", "B", "C"], first
                    // is "A" and more is the "more" resource formatted with 2, and the message is
                    // formatted with "A" followed by that text. With no names, the lead resource
                    // stands in for the first name and more is empty.
                    var names = customers.ConflictedCustomerNames ?? new List<string>();
                    var first = names.Count > 0 ? names[0] : OMS.Resources.Dictionary.l_itemSavePricingConflictLead;
                    var more = names.Count > 1
                        ? string.Format(OMS.Resources.Dictionary.l_itemSavePricingConflictMore, names.Count - 1)
                        : string.Empty;

                    // This is the only problem created here with an action and a label.
                    // EnsureValidForSave offers to run the customers panel's pricing-conflict
                    // command, and the count is at least 1.
                    problems.Add(new ItemSaveProblem(
                        ItemTab.Customers,
                        OMS.Resources.Dictionary.l_itemTabCustomers,
                        string.Format(OMS.Resources.Dictionary.v_itemSavePricingConflict, first + more),
                        OMS.Resources.Dictionary.l_itemSaveReviewPricing,
                        () => customers.ResolvePricingConflictsCommand.ExecuteAsync(),
                        Math.Max(1, names.Count)));
                }
            }

            // Empty placeholder rows are skipped, and only an outright Fail counts, so any other
            // validation result passes.
            if (ItemEdit.LinkedItemVendorsEdit?.Items != null
                && ItemEdit.LinkedItemVendorsEdit.Items.Any(
                    x => !x.IsEmptyItem && x.Validate() == ValidationResult.Fail))
            {
                problems.Add(new ItemSaveProblem(ItemTab.Vendors, OMS.Resources.Dictionary.l_itemTabVendors, OMS.Resources.Dictionary.v_itemSaveVendorRowInvalid));
            }

            // A variations panel that was never built counts as a problem, so an editor without
            // variations cannot be saved.
            if (ItemVariations == null || !ItemVariations.IsValid())
            {
                problems.Add(new ItemSaveProblem(ItemTab.ItemVariations, OMS.Resources.Dictionary.l_itemTabItemVariations, OMS.Resources.Dictionary.v_itemSaveVariationInvalid));
            }

            // Stricter than the vendor check: any barcode whose result is not Successful counts,
            // not just Fail.
            if (ItemEdit.Barcodes != null
                && !ItemEdit.Barcodes.All(x => x.Validate() == ValidationResult.Successful))
            {
                problems.Add(new ItemSaveProblem(ItemTab.Barcodes, OMS.Resources.Dictionary.l_itemTabBarcodes, OMS.Resources.Dictionary.v_itemSaveBarcodeInvalid));
            }

            // Like variations, a null related-items panel counts as a problem rather than being
            // skipped.
            if (ItemEdit.RelatedItemsEdit == null || !ItemEdit.RelatedItemsEdit.IsValid())
            {
                problems.Add(new ItemSaveProblem(ItemTab.Related, OMS.Resources.Dictionary.l_itemTabRelatedItems, OMS.Resources.Dictionary.v_itemSaveRelatedItemInvalid));
            }

            if (ItemEdit.SubstitutedItemsEdit == null || !ItemEdit.SubstitutedItemsEdit.IsValid())
            {
                problems.Add(new ItemSaveProblem(ItemTab.Substitute, OMS.Resources.Dictionary.l_itemTabSubstitutedItems, OMS.Resources.Dictionary.v_itemSaveSubstitutedItemInvalid));
            }

            // Warehouse rows are filed under their own tab, which has no header decoration, so
            // they show only in the save prompt.
            if (ItemEdit.Warehouses != null
                && ItemEdit.Warehouses.Any(x => x.Validate() == ValidationResult.Fail))
            {
                problems.Add(new ItemSaveProblem(ItemTab.Warehouses, OMS.Resources.Dictionary.l_itemTabWarehouses, OMS.Resources.Dictionary.v_itemSaveWarehouseRowInvalid));
            }

            // Packaging, custom dictionaries, custom fields, carton CBM rules and group items all
            // add to the General tab's count. Each keeps its own tab name for the prompt line.
            if (ItemEdit.PackageItems != null
                && ItemEdit.PackageItems.Any(x => x.Validate() == ValidationResult.Fail))
            {
                problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabPackaging, OMS.Resources.Dictionary.v_itemSavePackagingRowInvalid));
            }

            if (ItemEdit.CustomDictionaries != null
                && ItemEdit.CustomDictionaries.Count > 0
                && ItemEdit.CustomDictionaries.Any(x => x.Validate() == ValidationResult.Fail))
            {
                problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabCustomDictionaries, OMS.Resources.Dictionary.v_itemSaveCustomDictionaryInvalid));
            }

            if (ItemEdit.CustomFields != null
                && ItemEdit.CustomFields.Count > 0
                && ItemEdit.CustomFields.Any(x => x.Validate() == ValidationResult.Fail))
            {
                problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabCustomFields, OMS.Resources.Dictionary.v_itemSaveCustomFieldInvalid));
            }

            if (!ItemEdit.IsCartonCBMRulesValid())
            {
                problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabCartonCbmRules, OMS.Resources.Dictionary.v_itemSaveCartonCbmRuleInvalid));
            }

            // Only non-empty group lines are validated, and each must be Successful.
            if (ItemEdit.GroupItems != null
                && !ItemEdit.GroupItems.Where(x => !x.IsEmptyItem).All(x => x.Validate() == ValidationResult.Successful))
            {
                problems.Add(new ItemSaveProblem(ItemTab.General, OMS.Resources.Dictionary.l_itemTabGroupItems, OMS.Resources.Dictionary.v_itemSaveGroupItemInvalid));
            }

            // Can hold several problems for one tab, and HasGeneralErrors and similar properties
            // test for any of them.
            return problems;
        }

        /// <summary>
        /// Applies the saved item back to the edit pane, preferring the repository copy
        /// when there is one.
        /// </summary>
        private void ApplyPersistedItem(ItemDto persisted)
        {
            if (persisted == null)
            {
                return;
            }

            // The id and the master guid are copied first, so the editor keeps the stored identity
            // whichever model is applied next.
            ItemEdit.Model.Id = persisted.Id;
            ItemEdit.MasterGuid = persisted.Guid;

            // The private Save stores the reloaded item in this repository just before calling
            // here. When the lookup finds an entry, a new ItemDto wrapping it is applied;
            // otherwise the reloaded item itself is applied.
            var repositoryItem = ItemEdit.ItemRepository.Get(persisted.Id);

            ItemEdit.SetModel(repositoryItem == null ? persisted : new ItemDto(repositoryItem));
        }

        private void ShowECommerceSafetyStockChildrenResult(ValidateItemBeforeSaveResult result)
        {
            // Only these three actions produce a message, and any other value shows nothing. Two
            // of the three messages include the number of affected child items.
            switch (result.ECommerceSafetyStockChildrenAction)
            {
                case ECommerceSafetyStockChildrenAction.EnableAndApply:
                    _messageDialog.Show(string.Format(OMS.Resources.Dictionary.m_eCommerceSafetyStockAppliedToChildItems, result.ECommerceSafetyStockAffectedChildCount));
                    break;

                case ECommerceSafetyStockChildrenAction.DisableAndKeep:
                    _messageDialog.Show(OMS.Resources.Dictionary.m_eCommerceSafetyStockChildItemsKept);
                    break;

                case ECommerceSafetyStockChildrenAction.DisableAndClear:
                    _messageDialog.Show(string.Format(OMS.Resources.Dictionary.m_eCommerceSafetyStockRemovedFromChildItems, result.ECommerceSafetyStockAffectedChildCount));
                    break;
            }
        }

        private async void Delete(BaseChildControl window)
        {
            // The cast assumes an Id, which CanDelete guarantees. The dialog helper asks for
            // confirmation and calls the service delete through the callback, and result is true
            // only when the item was removed.
            var result = await _dialogHelper.DeleteItem((long)Id, (tdid, showResult) => _itemService.Delete(tdid));

            if (result)
            {
                // The items list reloads on the deleted item's id.
                Messenger.Send(EventMessageTypes.DELETE, (long)Id);
                // Navigates back through the window handed to the command, after the list has been
                // told to reload.
                await window.Back(null);
            }
        }

        /// <summary>
        /// Only a saved item, one with an id, can be deleted.
        /// </summary>
        private bool CanDelete(BaseChildControl window)
        {
            return Id.HasValue;
        }

        public async Task UploadAttachedQueue(long? id)
        {
            // A null or zero id means there is nothing stored to attach to, so queued files stay
            // queued.
            if (!id.HasValue || id == 0)
            {
                return;
            }

            await AttachFilesList.UploadAttachedQueue((long)id);

            // After the upload, the first attached file that has a server id and is an image
            // becomes the item's image. With a PDF and then a JPEG, both uploaded, the JPEG is
            // linked. No image means no link call.
            var imageFile =
                AttachFilesList.AttachFiles.Where(x => x.Model?.Id != null && x.Model.IsImageFile())
                    .Select(x => x.Model)
                    .FirstOrDefault();

            if (imageFile == null || !imageFile.Id.HasValue)
            {
                return;
            }

            await _itemService.LinkImage((long)id, (long)imageFile.Id);
        }

        private async void SaveReport()
        {
            // The dialog is prepared first but shown only after the overview data has been loaded.
            var saveDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = OMS.Resources.Dictionary.l_item_Overview,
                Filter = "Excel Files|*.xlsx",
                InitialDirectory = _dialogHelper.DefaultPath
            };

            // Fetches the overview for this item alone, with ItemType.None; if the service returns
            // null, no dialog appears and nothing is written.
            var reportVariation = await _itemService.GetOverview(
                new ItemFilter { ItemIds = new List<long> { (long)Id }, ItemType = ItemType.None });

            if (reportVariation != null)
            {
                var reportModel = new ItemOverviewReport();

                var dataSource = new ItemOverviewDataSourceRow();

                // Dates in the export use the company's default date pattern, read from the
                // settings provider at export time.
                dataSource.InitWith(reportVariation, (await _companySettingsProvider.Get()).DefaultDatePattern);

                reportModel.DataSource = dataSource;

                // ShowDialog returns a nullable bool, so only an explicit confirmation exports,
                // and cancelling discards the built report.
                if (saveDialog.ShowDialog() == true)
                {
                    reportModel.ExportToXlsx(saveDialog.FileName);
                }
            }
        }

        private void ShowItemOverView()
        {
            // The overview screen reads the item under the key "Id" (nameof(Id)).
            ViewParams[nameof(Id)] = Id;

            _navigationExplorer.ShowItemOverView();
        }

        private void OpenTransactionHistory()
        {
            // Reads Id.Value directly, so the command needs a saved item.
            ViewParams["InputParameter"] = new InventoryHistoryFilter { ItemId = Id.Value };

            _navigationExplorer.ShowInventoryTransactionHistory();
        }

        private void CopyItem()
        {
            // An unsaved item has nothing to copy, so the command does nothing until the item has
            // an Id.
            if (!Id.HasValue)
            {
                return;
            }

            ViewParams["ItemCopyId"] = Id;
            ViewParams["IsCopyItem"] = true;

            _navigationExplorer.ShowItemEdit();
        }

        private void CreateNewPo()
        {
            // With a vendor selected on the Vendors tab, the new purchase order gets that vendor
            // link; otherwise it gets only this item's id under "Ids".
            if (ItemEdit.LinkedItemVendorsEdit.SelectedVendor != null)
            {
                var vendor = ItemEdit.LinkedItemVendorsEdit.SelectedVendor.Model;
                ViewParams["ItemVendorModel"] = vendor;
            }
            else
            {
                ViewParams["Ids"] = new List<long> { (long)Id };
            }

            _navigationExplorer.ShowPurchaseOrder();
        }

        private void InventoryAdjustment()
        {
            // The adjustment screen takes a list of nullable ids holding just this item.
            ViewParams["ItemIds"] = new List<long?> { Id }.ToList();

            _navigationExplorer.ShowInventoryAdjustment();
        }
        private void SuggestPo()
        {
            // Only the single-product mode is passed under "InputParameter", and no item id is
            // included.
            ViewParams["InputParameter"] = new SuggestStockInputModel
            {
                SuggestStockMode = OMS.ViewModels.Core.SuggestStock.SuggestStockMode.SingleProduct
            };

            _navigationExplorer.ShowSuggestStock();
        }

        /// <summary>
        /// The requests are created for this item, handed as the explorer reads it, before the
        /// requests screen opens.
        /// </summary>
        private async void CreatePoRequests()
        {
            // The vendor ids linked to this item are loaded first, so both keys are in place
            // before the requests screen opens.
            IList<long> vendorIds = await _itemService.GetVendorIds((long)Id);
            ViewParams["VendorItemVendorIds"] = vendorIds;

            ViewParams["ItemsData"] = new List<OMS.Models.Shared.Item.SellingItem.SellingItemModel> { new() { Id = Id } };
            await _navigationExplorer.ShowCreatePurchaseOrderRequest();
        }

        private void OrderItemsToStock()
        {
            ViewParams["Ids"] = new List<long> { (long)Id };
            // Both quoting commands open the same window with this item's id. CheckQuotePrices
            // also sets the request type to order-by-item.
            _quotingNavigationExplorer.ShowRequestedItemsEditWindow();
        }

        private void CheckQuotePrices()
        {
            ViewParams["Ids"] = new List<long> { (long)Id };
            ViewParams["QuoteRequestType"] = TenderOrderType.OrderByItem;
            _quotingNavigationExplorer.ShowRequestedItemsEditWindow();
        }

        private void AttachFiles()
        {
            // Opens the attachments panel; files added there stay queued until a save uploads
            // them.
            AttachFilesList.Show(null);
        }

        protected override void InitViewParamsInternal()
        {
            // Id is null for a new item, and InitializeInternal relies on that to set _isNew.
            Id = ViewParams.Get<long?>(nameof(Id));

            CopyModel = ViewParams.Get<ItemDto>("CopiedItemModel");
            IsCopyItem = CopyModel != null;
            OriginalId = CopyModel?.OriginalId;

            // Without an explicit input model, a new one is made whose Name is the text under
            // "AddNewSearch", which may be null.
            ItemInputModel = ViewParams.Get<InitNewItemModel>("ItemInputModel")
                ?? new InitNewItemModel { Name = ViewParams.Get<string>("AddNewSearch") };

            RequestedItemType = GetRequestedItemType();
        }

        /// <summary>
        /// The new-item commands put the kind of item to create under "ItemType"; without it no
        /// particular type is requested.
        /// </summary>
        private ItemType GetRequestedItemType()
        {
            // Checks for the key before reading it, so a missing entry gives ItemType.None.
            return ViewParams.HasValue<ItemType>("ItemType") ? ViewParams.Get<ItemType>("ItemType") : ItemType.None;
        }

        protected override Task RefreshViewParamsInternal()
        {
            // Re-reads every view-params key, which also resets the copy state and the requested
            // type. The refresh has no asynchronous work.
            InitViewParams();

            return Task.CompletedTask;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Assigned to the field before base initialization, while Id still holds only what the
            // view params supplied.
            _isNew = !Id.HasValue;

            var result = await base.InitializeInternal();
            // The shared panels, the tabs (the item editor first, which sets Id) and the attached
            // files are built by the init manager, as RefreshDataInternal rebuilds them.
            await _itemInitManager.Init(this);
            return result;
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            try
            {
                // Wait(false) in the finally block clears the busy state even when the refresh
                // throws.
                Wait(true);

                // Held false while the init manager rebuilds the tabs and set back to true only
                // after a refresh that completes without throwing.
                IsInitialized = false;

                await _itemInitManager.Refresh(this);

                IsInitialized = true;

                // The rebuilt sub-panels invalidate the old problem list, so it is collected again
                // after every reload.
                RefreshTabValidation();
            }
            finally
            {
                Wait(false);
            }
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // Refresh the per-tab validation so the checklist reflects the current state.
            RefreshTabValidation();

            // A failed save names the offending tabs and jumps to the first one; a successful
            // save applies the saved item back to the edit pane.
            var saved = await Save(window, ApplyPersistedItem, ValidateBeforeSaveContinuation());

            // Also reached when the server rejected the item or returned nothing. In that case the
            // refresh inside EnsureValidForSave may find no problems and return true without any
            // message.
            if (!saved)
            {
                await EnsureValidForSave();
            }

            return saved;
        }

        private async Task<bool> QuickSave(BaseChildControl window)
        {
            // Takes the same path as the public Save, with a null window.
            return await Save(null);
        }

        /// <summary>
        /// Sends the whole item in one save: the edit pane's item, its store prices, variations,
        /// dimensions, units of measure, vendors, customers, store settings, group lines and categories,
        /// barcodes and the chosen eCommerce safety-stock action for child items. Nothing is sent while a
        /// save problem is listed. When the server stores the item, it is reloaded, kept in the pane's
        /// repository and handed to <paramref name="onPersisted"/> and to the dialog hosting the editor;
        /// <paramref name="continuation"/> then gets the saved id and the server's result, whatever the result.
        /// </summary>
        private async Task<bool> Save(BaseChildControl window, Action<ItemDto> onPersisted, Func<long, ValidateItemBeforeSaveResult, Task> continuation)
        {
            // Relies on the list as last refreshed; the protected override refreshes it first, so
            // a direct call here would use an older list.
            if (SaveProblems.Count > 0)
            {
                return false;
            }

            // The editor is captured once, so every part of the payload comes from the same
            // instance even if ItemEdit is replaced during the awaits.
            var edit = ItemEdit;
            Wait(true);
            try
            {
                var model = edit.GetModel();
                var customers = edit.ItemLinkedCustomersListViewModel.GetModel();
                // As in the quick add: store rows never filled in are dropped, every global row is sent.
                var priceLevels = edit.ItemPriceLevels.Where(x => x.WarehouseId == null || !x.IsEmptyItem).Select(x => x.GetModel()).ToList();

                // The arguments are positional, so their order must match the service method
                // exactly; swapping two lists of the same type would still compile.
                var result = await _itemService.Save(
                    model,
                    priceLevels,
                    _itemVairationsViewModel?.GetModel(),
                    edit.DimensionsEdit.GetSingleModel(),
                    edit.GetUnitOfMeasureSetMeasureSaveModels(),
                    edit.LinkedItemVendorsEdit.GetLinkedItemVendorsToSave(),
                    edit.GetUnitOfMeasureSetMeasureItemCustomSettingModels(),
                    edit.RelatedItemsEdit.GetSingleModel(),
                    edit.SubstitutedItemsEdit.GetSingleModel(),
                    edit.GetSettingsModel(),
                    customers.UnassignedItemIds,
                    customers.Items,
                    edit.Warehouses?.Select(x => x.Model).ToList(),
                    edit.GroupItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList(),
                    edit.GroupCategories.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList(),
                    // An item already in use whose unit of measure set was changed has its stock converted.
                    edit.IsItemInUse && edit.PreviousUomSetId != model.UnitOfMeasureSetId,
                    edit.BarcodesForRemove.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                    edit.GetBarcodesToSave(),
                    edit.ArchiveItemId,
                    edit.ECommerceSafetyStockChildrenAction);

                // A null result counts as a failed save, and the continuation is not run.
                if (result == null)
                {
                    return false;
                }

                if (result.IsSuccess)
                {
                    // Id takes the server's id before reloading. A second Save then treats the
                    // item as existing.
                    Id = result.Id;
                    // The id is read with .Value on success, so a successful result is expected to
                    // carry an id.
                    var persisted = await _itemService.GetItemById(result.Id.Value);
                    edit.ItemRepository.Save(persisted);
                    onPersisted(persisted);
                    // The editor stays open after Save; the dialog hosting it hands the stored item to
                    // its opener when it closes.
                    if (NavigationManager.FindOwnerDialogWindowByViewModel(this) is { } dialog)
                    {
                        dialog.Result = new CloseParameter { IsCancel = false, Result = persisted };
                    }
                    // The items list reloads on the saved item.
                    Messenger.Send(EventMessageTypes.NEW, persisted);
                }

                // Runs for a failed result too, with savedId 0 when the result carries no id. The
                // continuation itself acts only on success.
                await continuation(result.Id.GetValueOrDefault(), result);

                return result.IsSuccess;
            }
            finally
            {
                Wait(false);
            }
        }

        public override void Wait(bool state)
        {
            base.Wait(state);
        }

        /// <summary>
        /// Always true, so the save command stays enabled and any blocking happens inside Save,
        /// which reports the problems.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            return true;
        }

        /// <summary>
        /// Runs after the item is saved: takes over the saved id, uploads queued attachments, reloads
        /// the item and reports the eCommerce safety-stock result for child items.
        /// </summary>
        private Func<long, ValidateItemBeforeSaveResult, Task> ValidateBeforeSaveContinuation()
        {
            // This runs only through the base save. On success an existing item takes the returned
            // id, queued attachments are uploaded and the list reloaded before the busy flag is
            // cleared, and the item is loaded again by its id.
            return async (savedId, result) =>
            {
                // Everything in this block depends on the item having been stored.
                if (result.IsSuccess)
                {
                    if (!IsNew)
                    {
                        // A new item already received its id through ApplyPersistedItem, so only
                        // an existing item copies savedId onto the model here.
                        ItemEdit.Model.Id = savedId;
                    }

                    // The upload needs the saved id, which is why queued attachments wait until
                    // after the save.
                    if (AttachFilesList.IsQueuedAttachedFiles())
                    {
                        await UploadAttachedQueue(savedId);

                        await AttachFilesList.GetDataCommand.ExecuteAsync();

                        // Cleared here after the attachment reload, before the editor reload below
                        // sets its own busy state.
                        IsBusy = false;
                    }

                    // The editor stays open: it reloads the stored item by the saved id, so a second Save updates that
                    // item and sends no row again as new.
                    await RefreshDataInternal();
                }

                // The safety-stock message appears only when the save succeeded and the server
                // asked for it. It comes after the reload, so the editor already shows the stored
                // values.
                if (result.IsSuccess && result.ECommerceSafetyStockAction == ECommerceSafetyStockAction.ShowMessage)
                {
                    ShowECommerceSafetyStockChildrenResult(result);
                }
            };
        }

        private async Task<bool> EnsureValidForSave()
        {
            // Collected again, because the failed save may have run against an older list.
            RefreshTabValidation();

            if (SaveProblems.Count == 0)
            {
                return true;
            }

            // One message naming every problem tab, so nothing has to be hunted down.
            var problems = SaveProblems;

            // Each line formats the tab name and the message. Two problems give the not-saved
            // lead, a blank line, then two lines, one per problem.
            var lines = problems.Select(x => string.Format(OMS.Resources.Dictionary.l_itemSaveProblemLine, x.TabName, x.Message));
            var text = OMS.Resources.Dictionary.m_itemSaveNotSaved + System.Environment.NewLine + System.Environment.NewLine + string.Join(System.Environment.NewLine, lines);

            // If one of the problems offers a fix action, let the user open it from the prompt.
            var fixable = problems.FirstOrDefault(x => x.Action != null);

            if (fixable != null)
            {
                // Only the first problem that has an action is offered, and the prompt names its
                // action label.
                var open = _messageDialog.Show(
                    text + System.Environment.NewLine + System.Environment.NewLine
                    + string.Format(OMS.Resources.Dictionary.m_itemSaveOpenActionPrompt, fixable.ActionLabel),
                    MessageType.Warning,
                    MessageBoxButton.YesNo);

                // The action's tab is selected whatever the answer, so the user lands where the
                // offered action applies.
                SelectedTabIndex = fixable.Tab;

                if (open == MessageBoxResult.Yes)
                {
                    // After the action runs, the list is collected again, and the method returns
                    // true only if no problem of any tab is left. The save itself is not retried
                    // here.
                    await fixable.Action();

                    RefreshTabValidation();

                    return SaveProblems.Count == 0;
                }

                return false;
            }

            // With no action to offer, a plain warning is shown and the tab of the first problem,
            // in collection order, is selected.
            _messageDialog.Show(text, MessageType.Warning);
            SelectedTabIndex = problems[0].Tab;

            return false;
        }
    }
}
