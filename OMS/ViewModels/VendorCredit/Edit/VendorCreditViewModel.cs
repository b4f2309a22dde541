/*
 * Backs the vendor credit edit screen. It holds the selected vendor, the line items (plain rows
 * plus group header, sub-item and footer rows), the expense lines and the journal entries, and it
 * exposes commands that the view binds, each wrapping a private handler and an optional
 * can-execute check. Line edits feed UpdateTotal, which recomputes SubTotal, ExpenseTotal, Total
 * and the delivery totals. CanSave or CanSaveDraft gate a save. GetItemsForSave then flattens the
 * rows into models with group children and sequential indexes, and SaveDraftInternal sends them to
 * VendorCreditService, stores the new id and uploads queued attachments. SaveInternal adds the
 * landed-cost checks and closes the window, while printing and e-mailing first offer a quick save
 * when the credit is changed or unsaved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using MoreLinq;
using NLog;
using OMS.Controls.Helpers;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Orders.Currency;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.VendorCredit;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.View.Core;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.InventoryLocation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.LandedCost.DetailedPanels;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.VendorCredit.Edit.Managers;
using Microsoft.VisualStudio.Threading;
using ZXing;
using ICustomDictionaryOrderSelectorViewModel = OMS.ViewModels.Core.CustomDictionary.ICustomDictionaryOrderSelectorViewModel;
using ICustomFieldOrderSelectorViewModel = OMS.ViewModels.Core.CustomDictionary.ICustomFieldOrderSelectorViewModel;
using EventMessageTypes = OMS.Utils.Helpers.Messenger.EventMessageTypes;
using OMS.Models.Shared.VendorCredit;
using OMS.ECommerce.Models;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.VendorCredit.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class VendorCreditViewModel :BaseOrderWithCustomDataViewModel<VendorCreditModel, VendorCreditItemModel, VendorCreditItemViewModel>,
        ISyncEntityViewModel,
        IIdModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<VendorCreditModel>
    {
        /// <summary>
        /// Clipboard for copy and paste of a line. CopyLineItem sets it to a detached copy with its
        /// Id cleared, and PasteLineItem and CanPasteLineItem read it. SaveDraftInternal clears it
        /// before every save, which disables paste.
        /// </summary>
        private VendorCreditItemModel _savedItem;
        /// <summary>
        /// Lookup list for the vendor selector. A search with Skip 0 replaces it, and later pages
        /// are appended to it.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private bool _isView;
        private bool _canApprove;
        private readonly VendorCreditInitManager _vendorCreditInitManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly VendorService _vendorService;
        private readonly VendorCreditService _vendorCreditService;
        private readonly VendorCreditPrintService _vendorCreditPrintService;
        private readonly WarehouseService _warehouseService;
        private readonly ZoneService _zoneService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly OrderCurrencyItemMapper _orderCurrencyItemMapper;
        private readonly AddressMapper _addressMapper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly VendorRoutingZonePrefill _vendorRoutingZonePrefill;
        private readonly LabelService _labelService;
        private readonly LandedCostService _landandedCostService;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly SecurityManager _securityManager;
        private readonly Remote.Services.ChartOfAccount.ChartOfAccountService _chartOfAccountService;
        /// <summary>
        /// Lookup list for expense-line accounts, filled page by page by SearchChartOfAccounts in
        /// the same replace-or-append way as the vendor list.
        /// </summary>
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
        private readonly AddressManager _addressManager;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        /// <summary>
        /// Removes attention-needed flags on the server and runs the attention-needed dialog for
        /// this document and its lines.
        /// </summary>
        private readonly DocumentTagAttentionController _tagAttentionController;
        private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
        private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;
        private TransactionPanelViewModel _transactionPanel;
        private bool _isNew;
        /// <summary>
        /// Expense rows. Like Items, this collection can hold placeholder rows (IsEmptyItem) that
        /// totals, validation and saving filter out.
        /// </summary>
        private ObservableRangeCollection<VendorCreditExpenseViewModel> _expences;
        private VendorCreditExpenseViewModel _selectedExpence;
        /// <summary>
        /// Journal entry rows. SaveDraftInternal copies their models into
        /// Model.VendorCreditJournalEntryItems just before each save.
        /// </summary>
        private System.Collections.Generic.List<VendorCreditJournalEntryItemViewModel> _vendorCreditJournalEntryItemViewModels;
        private bool _showJournalEntryTab;
        /// <summary>
        /// Written only through the SubTotal and ExpenseTotal setters, which UpdateTotal calls
        /// after rounding.
        /// </summary>
        private decimal _subTotal;
        private decimal _expenseTotal;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<NameDto> _zones;
        /// <summary>
        /// The carton and pallet switches drive the four column-visibility checks, and the carton
        /// switch also gates the automatic quantity round-up.
        /// </summary>
        private bool _useCartons;
        private bool _usePallets;
        private bool _showUnitPerCase;
        private bool _showNumOfCases;
        private bool _showCasePerPallet;
        private bool _showNumOfPallets;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableRangeCollection<LabelDto> _labels;

        /// <summary>
        /// Task panel for this document. The two count properties below read from it, and
        /// OnUserTasksPropertyChanged re-raises their change notifications on this view model.
        /// </summary>
        public DocumentUserTasksViewModel UserTasks { get; }
        public int OpenUserTasksCount => UserTasks.OpenUserTasksCount;
        public int CompletedUserTasksCount => UserTasks.CompletedUserTasksCount;
        public DocumentTagAttentionViewModel TagAttention { get; }
        public SimpleAsyncDelegateCommand OpenTasksListCommand => UserTasks.OpenTasksListCommand;
        public SimpleAsyncDelegateCommand CompletedTasksListCommand => UserTasks.CompletedTasksListCommand;
        public DelegateCommand AddNewUserTaskCommand => UserTasks.AddNewUserTaskCommand;
        /// <summary>
        /// The four attention commands take the grid row as their parameter. A row that is null or
        /// has no model yields a null id, which the handlers pass on unchanged.
        /// </summary>
        public AsyncDelegateCommand<VendorCreditItemViewModel> MarkItemAttentionNeededCommand =>
            GetAsyncCommand<AsyncDelegateCommand<VendorCreditItemViewModel>, VendorCreditItemViewModel>(() => MarkItemAttentionNeededCommand, MarkItemAttentionNeeded);
        public AsyncDelegateCommand<VendorCreditItemViewModel> RemoveItemAttentionNeededCommand =>
            GetAsyncCommand<AsyncDelegateCommand<VendorCreditItemViewModel>, VendorCreditItemViewModel>(() => RemoveItemAttentionNeededCommand, RemoveItemAttentionNeeded);
        public AsyncDelegateCommand<VendorCreditExpenseViewModel> MarkExpenseAttentionNeededCommand =>
            GetAsyncCommand<AsyncDelegateCommand<VendorCreditExpenseViewModel>, VendorCreditExpenseViewModel>(() => MarkExpenseAttentionNeededCommand, MarkExpenseAttentionNeeded);
        public AsyncDelegateCommand<VendorCreditExpenseViewModel> RemoveExpenseAttentionNeededCommand =>
            GetAsyncCommand<AsyncDelegateCommand<VendorCreditExpenseViewModel>, VendorCreditExpenseViewModel>(() => RemoveExpenseAttentionNeededCommand, RemoveExpenseAttentionNeeded);
        /// <summary>
        /// Opens the attention-needed dialog built from the document flag and the flagged lines,
        /// then applies any entries the user removed there.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand =>
            GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

        /// <summary>
        /// Runs when a quantity cell loses focus. It rounds the quantity only in carton mode with
        /// automatic round-up turned on.
        /// </summary>
        public AsyncDelegateCommand<VendorCreditItemViewModel> LostFocusItemQtyCommand => GetAsyncCommand<AsyncDelegateCommand<VendorCreditItemViewModel>, VendorCreditItemViewModel>(() => LostFocusItemQtyCommand, LostFocusItemQty);
        public DelegateCommand CopyLineItemCommand
        {
            // The model parameter may be null, in which case CopyLineItem copies the selected
            // row's model.
            get { return GetCommand<DelegateCommand, VendorCreditItemModel>(() => CopyLineItemCommand, CopyLineItem, CanCopyLineItem); }
        }

        public SimpleAsyncDelegateCommand PasteLineItemCommand
        {
            // Enabled only while a copied line is held in _savedItem. CopyLineItem refreshes this
            // state after each copy.
            get { return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PasteLineItemCommand, PasteLineItem, CanPasteLineItem); }
        }

        public DelegateCommand BulkRoundUpCommand
        {
            // Rounds every non-empty row at once, whatever the state of the round-up option.
            get { return GetCommand<DelegateCommand>(() => BulkRoundUpCommand, BulkRoundUp); }
        }

        public DelegateCommand DeleteOrderItemsCommand
        {
            // Enabled only when a real row is selected. Placeholder, footer and group sub-item
            // rows disable it.
            get { return GetCommand<DelegateCommand>(() => DeleteOrderItemsCommand, DeleteOrderItems, CanDelete); }
        }

        public DelegateCommand DeleteExpencesCommand
        {
            // Removes the selected expense row. It is disabled for placeholder rows and when
            // nothing is selected.
            get { return GetCommand<DelegateCommand>(() => DeleteExpencesCommand, DeleteExpences, CanDeleteExpences); }
        }

        public SimpleAsyncDelegateCommand InsertEmptyItemCommand
        {
            // Inserts a new placeholder row at the selected row's position. It needs a selected
            // row.
            get { return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => InsertEmptyItemCommand, InsertEmptyItem, CanInsertEmptyItem); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
        {
            // Paged vendor search used by the vendor selector. Skip 0 starts a new result list.
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName); }
        }

        public DelegateCommand AddNewVendorCommand
        {
            // Receives the text typed into the vendor selector and either picks an existing vendor
            // or opens the vendor editor with that text prefilled.
            get { return GetCommand<DelegateCommand, string>(() => AddNewVendorCommand, AddNewVendor); }
        }

        public DelegateCommand OpenVendorEditCommand
        {
            get { return GetCommand<DelegateCommand>(() => OpenVendorEditCommand, OpenVendorEdit); }
        }

        public DelegateCommand OpenVendorListCommand
        {
            // Enabled only when the selected vendor has an id. The handler passes the vendor's
            // name to the vendor list screen.
            get { return GetCommand<DelegateCommand>(() => OpenVendorListCommand, OpenVendorList, CanOpenVendorList); }
        }

        public AsyncDelegateCommand<BaseChildControl> SaveDraftCommand
        {
            // The lambda calls SaveDraft with false as its second argument. CanSaveDraft decides
            // availability, which is looser than CanSave because no lines are required and
            // expenses are not validated.
            get { return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveDraftCommand, w => SaveDraft(w, false), CanSaveDraft); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses); }
        }

        public DelegateCommand AddNewWarehouseCommand
        {
            // Opens the warehouse editor prefilled with the typed name, and selects the warehouse
            // that comes back from it.
            get { return GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse); }
        }

        public DelegateCommand ShowCurrencyCommand
        {
            // Opens the currency panel with every item and expense line converted to currency
            // lines.
            get { return GetCommand<DelegateCommand>(() => ShowCurrencyCommand, ShowCurrency); }
        }

        public DelegateCommand LinkItemExpensesCommand
        {
            // Edits the linked expenses of the selected item row. It needs a real row with an item
            // chosen.
            get { return GetCommand<DelegateCommand>(() => LinkItemExpensesCommand, LinkExpenses, CanItemLinkExpenses); }
        }

        public DelegateCommand LinkExpenceExpensesCommand
        {
            // Edits the linked expenses of the selected expense row. It needs a real row with an
            // account chosen.
            get { return GetCommand<DelegateCommand>(() => LinkExpenceExpensesCommand, LinkExpenceExpenses, CanLinkExpenceExpenses); }
        }
        public DelegateCommand ShowLinkedLandedCostCommand
        {
            // Shows the landed-cost documents that this credit is linked to.
            get { return GetCommand<DelegateCommand>(() => ShowLinkedLandedCostCommand, ShowLinkedLandedCost); }
        }

        public DelegateCommand OpenItemQuickViewCommand
        {
            // Opens the item quick view panel. A null item id does nothing.
            get { return GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView); }
        }
        public DelegateCommand EditLinkedTransactionsCommand
        {
            get { return GetCommand<DelegateCommand>(() => EditLinkedTransactionsCommand, EditLinkedTransactions); }
        }
        public DelegateCommand AddNewLabelCommand
        {
            get { return GetCommand<DelegateCommand, string>(() => AddNewLabelCommand, AddNewLabel); }
        }
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand
        {
            // Paged account search for expense lines, with the same replace-or-append contract as
            // the vendor search.
            get
            {
                return
                    GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                        () => SearchChartOfAccountsCommand, SearchChartOfAccounts);
            }
        }

        /// <summary>
        /// Counts the open attention markers shown on the screen. The document-level flag counts as
        /// one, and each flagged row in Items and in Expences adds one. For example, a flagged
        /// document with two flagged item rows and one flagged expense gives 1 + 2 + 1 = 4. A null
        /// collection counts as zero.
        /// </summary>
        public int AttentionEntriesCount
        {
            get
            {
                var itemLines = (TagAttention.HasAttentionNeededReason ? 1 : 0)
                                + (Items?.Count(x => x.HasAttentionNeeded) ?? 0);
                var expenseLines = Expences?.Count(x => x.HasAttentionNeeded) ?? 0;
                return itemLines + expenseLines;
            }
        }

        public bool UseCartons
        {
            // The private setters raise change notifications. ColumnsVisibility reads these values
            // to decide which carton and pallet columns appear.
            get => _useCartons;
            private set { _useCartons = value; RaisePropertyChanged(() => UseCartons); }
        }

        public bool UsePallets
        {
            get => _usePallets;
            private set { _usePallets = value; RaisePropertyChanged(() => UsePallets); }
        }

        public bool ShowUnitPerCase
        {
            get => _showUnitPerCase;
            private set { _showUnitPerCase = value; RaisePropertyChanged(() => ShowUnitPerCase); }
        }

        public bool ShowNumOfCases
        {
            get => _showNumOfCases;
            private set { _showNumOfCases = value; RaisePropertyChanged(() => ShowNumOfCases); }
        }

        public bool ShowCasePerPallet
        {
            get => _showCasePerPallet;
            private set { _showCasePerPallet = value; RaisePropertyChanged(() => ShowCasePerPallet); }
        }

        public bool ShowNumOfPallets
        {
            get => _showNumOfPallets;
            private set { _showNumOfPallets = value; RaisePropertyChanged(() => ShowNumOfPallets); }
        }

        /// <summary>
        /// Read by LostFocusItemQty: the quantity is rounded only when this and UseCartons are both
        /// true.
        /// </summary>
        public bool AutomaticallyRoundUpQty { get; set; }

        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        public VendorListDto InitVendorModel { get; set; }

        /// <summary>
        /// Set to true by SetProperty and cleared after a save. PrintReportInternal uses it,
        /// together with a missing Model.Id, to decide whether to offer a save before printing.
        /// </summary>
        public bool Changed { get; set; }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Currency panel. ShowCurrency fills it, and DestroyInternal destroys it and sets it to
        /// null.
        /// </summary>
        public OrderCurrencyViewModel<VendorCreditModel> OrderCurrencyViewModel { get; private set; }

        public SourceOrderLandedCostLinkedDetailedPanelViewModel SourceOrderLandedCostLinkedDetailedPanelViewModel { get; private set; }

        /// <summary>
        /// Another name for the base OrderItems collection. Reading or replacing Items affects the
        /// same rows that base-class code sees.
        /// </summary>
        public ObservableRangeCollection<VendorCreditItemViewModel> Items
        {
            get => OrderItems;
            set => OrderItems = value;
        }

        /// <summary>
        /// Replacing the list raises a change notification. Changes to the list's contents do not.
        /// </summary>
        public System.Collections.Generic.List<VendorCreditJournalEntryItemViewModel> VendorCreditJournalEntryItemViewModels { get => _vendorCreditJournalEntryItemViewModels; set { _vendorCreditJournalEntryItemViewModels = value; RaisePropertyChanged(() => VendorCreditJournalEntryItemViewModels); } }
        public bool ShowJournalEntryTab { get => _showJournalEntryTab; set { _showJournalEntryTab = value; RaisePropertyChanged(() => ShowJournalEntryTab); } }
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            private set { _chartOfAccounts = value; RaisePropertyChanged(() => ChartOfAccounts); }
        }
        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            private set { _vendors = value; RaisePropertyChanged(() => Vendors); }
        }
        /// <summary>
        /// Forwards to the base SelectedOrderItem and also raises a notification under this
        /// property's own name.
        /// </summary>
        public VendorCreditItemViewModel SelectedItem
        {
            get => SelectedOrderItem;
            set
            {
                SelectedOrderItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        public decimal SubTotal
        {
            get => _subTotal;
            private set { _subTotal = value; RaisePropertyChanged(() => SubTotal); }
        }
        public decimal ExpenseTotal
        {
            get => _expenseTotal;
            private set { _expenseTotal = value; RaisePropertyChanged(() => ExpenseTotal); }
        }
        public TransactionPanelViewModel TransactionPanel
        {
            get => _transactionPanel;
            // The setter is private. DestroyInternal sets it to null after destroying the panel.
            private set { _transactionPanel = value; RaisePropertyChanged(() => TransactionPanel); }
        }
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            private set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }
        /// <summary>
        /// Zone lookup list, replaced or appended by SearchZones.
        /// </summary>
        public ObservableRangeCollection<NameDto> Zones
        {
            get => _zones;
            private set { _zones = value; RaisePropertyChanged(() => Zones); }
        }
        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchZonesCommand, SearchZones); }
        }
        public bool SupportNegativeInventory { get; set; }
        /// <summary>
        /// Both sync properties go through SetProperty, so assigning them also sets Changed unless
        /// property changes are suppressed.
        /// </summary>
        public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }
        public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }
        public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }
        public ObservableCollection<BrandDto> Brands => _brands;
        public ObservableCollection<NameDescriptionDto> Categories => _categories;
        public ObservableRangeCollection<LabelDto> Labels => _labels;
        public bool UseBrands { get; set; }
        public bool UseCategories { get; set; }
        public bool AutomateLinkingItemDescriptionToVendor { get; set; }
        public bool LinkItemDescriptionToVendor { get; set; }
        /// <summary>
        /// Taken from the navigation parameters and passed to both service save calls.
        /// </summary>
        public bool CreatedFromBill { get; set; }

        /// <summary>
        /// A credit DTO handed in by the opener. It is read once from the navigation parameters and
        /// then removed from them.
        /// </summary>
        public VendorCreditDto InputModel { get; set; }
        public OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel AttachFilesList
        {
            get;
            set;
        }
        public override BusinessObjectType BusinessObjectType
        {
            get
            {
                // Identifies this document type to the base class, for example for tags and
                // attention records.
                return BusinessObjectType.VendorCredit;
            }
        }
        public DelegateCommand AttachFilesCommand
        {
            get
            {
                return GetCommand(() => AttachFilesCommand, AttachFiles);
            }
        }

        /// <summary>
        /// Does nothing without an id, because queued files can only be attached to a saved credit.
        /// SaveDraftInternal calls it after each save with the saved id.
        /// </summary>
        public async Task UploadAttachedQueue(long? id)
        {
            if (!id.HasValue)
            {
                return;
            }
            await AttachFilesList.UploadAttachedQueue(id.Value);
        }

        private void AttachFiles()
        {
            // Opens the attachment panel. Escape closes it again through EscapeHandle.
            AttachFilesList.Show(null);
        }

        /// <summary>
        /// Both e-mail commands are enabled under the same rules as a full save.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> EmailReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => EmailReportCommand, EmailReport,CanEmail);
        public AsyncDelegateCommand<BaseChildControl> EmailCurrencyReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => EmailCurrencyReportCommand, EmailCurrencyReport, CanEmail);

        /// <summary>
        /// Arguments: no quick print, e-mail on, no currency. The report goes out through
        /// EmailInternal instead of being printed.
        /// </summary>
        private async Task<bool> EmailReport(BaseChildControl window)
        {
            return await PrintReportInternal(window, false, true);
        }
        private async Task<bool> EmailCurrencyReport(BaseChildControl window)
        {
            // Same as EmailReport but with the currency report.
            return await PrintReportInternal(window, false, true, true);
        }

        private async Task<bool> PrintReport(BaseChildControl window)
        {
            // Checks CanPrintOrders first. The && stops before any save prompt or report is
            // produced when printing is not allowed.
            return await CanPrintOrders() && await PrintReportInternal(window);
        }

        private async Task<bool> QuickPrintReport(BaseChildControl window)
        {
            // Quick print skips the preview and prints directly through the print service.
            return await CanPrintOrders() && await PrintReportInternal(window, true);
        }

        private async Task<bool> PrintWithCurrencyReport(BaseChildControl window)
        {
            return await CanPrintOrders() && await PrintReportInternal(window, printCurrency: true);
        }

        /// <summary>
        /// E-mail uses the full-save rules because PrintReportInternal may save the credit before
        /// sending.
        /// </summary>
        private bool CanEmail(BaseChildControl window)
        {
            return CanSave(window);
        }

        private async Task<bool> MarkItemAttentionNeeded(VendorCreditItemViewModel row)
        {
            // Sets the item-level flag through the base AttentionNeeded helper, using the row's
            // model id and its chosen reason.
            return await AttentionNeeded(BusinessObjectType.VendorCreditItem, row?.Model?.Id, row?.AttentionNeededReason);
        }

        private async Task<bool> RemoveItemAttentionNeeded(VendorCreditItemViewModel row)
        {
            // Clears the flag on an item row both locally and, for saved rows, on the server.
            return await RemoveLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.VendorCreditItem);
        }

        private async Task<bool> MarkExpenseAttentionNeeded(VendorCreditExpenseViewModel row)
        {
            // Expense rows use the same helper as items but with the expense business-object type.
            return await AttentionNeeded(BusinessObjectType.VendorCreditExpense, row?.Model?.Id, row?.AttentionNeededReason);
        }

        private async Task<bool> RemoveExpenseAttentionNeeded(VendorCreditExpenseViewModel row)
        {
            return await RemoveLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.VendorCreditExpense);
        }

        /// <summary>
        /// Clears the row's flag locally first so the screen updates at once, then refreshes
        /// AttentionEntriesCount. A server call follows only for a saved row. The result is the
        /// controller's result, or true for an unsaved row.
        /// </summary>
        private async Task<bool> RemoveLineAttentionNeeded(long? entityId, BusinessObjectType itemType)
        {
            ClearLocalAttentionNeeded(entityId, itemType);
            RaiseAttentionEntriesCountChanged();

            // An unsaved line has nothing stored on the server.
            if (entityId == null)
            {
                return true;
            }

            // Wait is passed as a delegate so the controller can drive this screen's busy state
            // during the call.
            return await _tagAttentionController.RemoveItemAttentionNeeded(itemType, entityId.Value, Wait);
        }

        private async Task OpenAttentionNeededDialog()
        {
            var removedEntries = await _tagAttentionController.OpenAttentionNeededDialog(BuildAttentionEntries(), BusinessObjectType.VendorCredit);
            // A cancelled dialog or one where nothing was removed leaves the local state
            // untouched.
            if (removedEntries == null || removedEntries.Count == 0)
            {
                return;
            }

            ApplyRemovedAttentionEntries(removedEntries);
        }

        /// <summary>
        /// Builds the entries for the attention dialog. Line numbers count every non-placeholder
        /// row in screen order, flagged or not, so the number matches the row's position. If row 1
        /// is unflagged and row 2 is flagged, the entry gets LineNumber 2. Rows without a saved Id
        /// are left out. Expense rows are numbered separately, starting again at 1.
        /// </summary>
        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            var documentAttentionItemViewModels = new List<AttentionNeededLineInput>();
            var itemLineNumber = 0;
            foreach (var c in Items.Where(x => !x.IsEmptyItem))
            {
                itemLineNumber += 1;

                // Only saved rows can carry a server-side attention record, so rows without an Id
                // are skipped even when flagged.
                if (c.HasAttentionNeeded && c.Model?.Id != null)
                {
                    documentAttentionItemViewModels.Add(new AttentionNeededLineInput
                    {
                        BillItemId = c.Model.Id.Value,
                        ReasonName = c.AttentionNeededReason?.Name,
                        ReasonDescription = c.AttentionNeededReason?.Description,
                        LineNumber = itemLineNumber,
                        ItemName = c.SelectedItem?.Name
                    });
                }
            }

            // The first call combines the document-level flag and its reason, creator and date
            // with the item entries, plus the shipping-route data the credit was created from.
            var orderEntries =
                AttentionNeededEntryBuilder.Build(
                    TagAttention.HasAttentionNeededReason,
                    Model.Id,
                    Model.AttentionNeededReasonName,
                    Model.AttentionNeededReasonDescription,
                    Model.AttentionNeededCreatedDate,
                    Model.AttentionNeededUserName,
                    documentAttentionItemViewModels,
                    BusinessObjectType.VendorCredit,
                    BusinessObjectType.VendorCreditItem,
                    null,
                    Model.CreatedFromShippingRouteNumber,
                    Model.CreatedFromShippingRouteId);

            var expenseLineNumber = 0;
            var documentAttentionExpenseViewModels = new List<AttentionNeededLineInput>();
            // Expense rows are numbered from 1 independently of items, and an expense's account
            // name is shown in place of an item name.
            foreach (var c in Expences.Where(x => !x.IsEmptyItem))
            {
                expenseLineNumber += 1;

                if (c.HasAttentionNeeded && c.Model?.Id != null)
                {
                    documentAttentionExpenseViewModels.Add(new AttentionNeededLineInput
                    {
                        BillItemId = c.Model.Id.Value,
                        ReasonName = c.AttentionNeededReason?.Name,
                        ReasonDescription = c.AttentionNeededReason?.Description,
                        LineNumber = expenseLineNumber,
                        ItemName = c.ChartOfAccount?.Name
                    });
                }
            }

            // The document fields are passed as false and nulls because the first call already
            // supplied the document-level values.
            orderEntries.AddRange(
                AttentionNeededEntryBuilder.Build(
                    false,
                    null,
                    null,
                    null,
                    null,
                    null,
                    documentAttentionExpenseViewModels,
                    BusinessObjectType.VendorCredit,
                    BusinessObjectType.VendorCreditExpense));

            return orderEntries;
        }

        /// <summary>
        /// Standard paging contract for the lookups: Skip 0 replaces Vendors with a new collection,
        /// and any other Skip appends the page to the existing one. The result is true when the
        /// page returned at least one vendor.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
        {
            // Same replace-or-append paging as the vendor search, applied to ChartOfAccounts.
            var accounts = await _chartOfAccountService.SearchByName(filter);
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                ChartOfAccounts.AddRange(accounts);
            }

            return accounts.Any();
        }
        /// <summary>
        /// Returns true when the caller may go on and false when it must stop. Cases: no changes
        /// gives true, No gives true without saving, and Cancel gives false. Otherwise it checks
        /// for a vendor, at least one item row and CanSave, then saves as a draft. A blank message
        /// is replaced by the printing/e-mail text or the closing text depending on
        /// isPrintingOrEmailing.
        /// </summary>
        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                message = isPrintingOrEmailing ? Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing : Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing;
            }

            // The message is resolved before this check, but the prompt appears only when the base
            // IsChanged flag is set.
            if (!IsChanged)
                return true;
            var messageDialogResult = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);

            if (messageDialogResult == MessageBoxResult.No)
                return true;
            if (messageDialogResult == MessageBoxResult.Cancel)
                return false;

            if (SelectedVendor == null)
            {
                _messageDialog.Show(Dictionary.VendorFieldIsRequired, MessageType.Warning);
                return false;
            }

            // All returns true for an empty Items collection, so an empty list is also rejected
            // here. Expense lines alone do not satisfy this check.
            if (Items.All(x => x.IsEmptyItem))
            {
                _messageDialog.Show(Dictionary.m_atleastOneItemMustBeAddedErrorMessage, MessageType.Info);
                return false;
            }

            // Passing null as the window means only the data rules of CanSave are checked.
            if (!CanSave(null))
            {
                _messageDialog.Show(Dictionary.m_InvalidModel, MessageType.Warning);
                return false;
            }

            // The default argument makes this a draft save. The window stays open and no
            // landed-cost checks run.
            await SaveDraftInternal();

            Changed = false;
            return true;
        }

        /// <summary>
        /// Keeps at least one placeholder row at the end of the grid for typing a new line. No row
        /// is added if one already exists.
        /// </summary>
        public void CheckAddNewEmptyOrderItem()
        {
            if (Items.Count(x => x.IsEmptyItem) == 0)
            {
                AddNewEmptyItem();
            }
        }

        protected override void InitViewParamsInternal()
        {
            // Id decides whether the screen loads an existing credit. A VendorListDto under
            // "InputParameter" preselects a vendor.
            Id = ViewParams.Get<long?>("Id");
            if (ViewParams.HasValue<VendorListDto>("InputParameter"))
            {
                InitVendorModel = ViewParams.Get<VendorListDto>("InputParameter");
            }
            if (ViewParams.HasValue<bool>("CreatedFromBill"))
            {
                CreatedFromBill = ViewParams.Get<bool>("CreatedFromBill");
                // CreatedFromBill and InputModel are removed once read, so a later read of the
                // shared ViewParams does not pick them up again.
                ViewParams.RemoveParams("CreatedFromBill");
            }
            if (ViewParams.HasValue<VendorCreditDto>("InputModel"))
            {
                InputModel = ViewParams.Get<VendorCreditDto>("InputModel");
                ViewParams.RemoveParams("InputModel");
            }
        }

        /// <summary>
        /// Builds the column picker for the item grid under the "Vendor Items" key. showFunc
        /// lambdas decide visibility when evaluated: Item Quick View appears only for super
        /// administrators, and the carton and pallet columns and the brand and category columns
        /// follow their settings. nameFunc lambdas take display names from the form-builder item
        /// settings, so renamed fields show their configured captions.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Line #", true);
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Item Quick View", true,
                showFunc: () => _securityManager.CurrentUser.Roles.Contains(UserRoles.SuperAdministrators));
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Description", true);
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Brand", true, showFunc: ShowBrandColumn);
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Category", true, showFunc: ShowCategoryColumn);
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Units per Case", true, showFunc: ShowUnitPerCaseColumn, nameFunc: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName);
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Num. of Cases", true, showFunc: ShowNumOfCasesColumn, nameFunc: () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName));
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Case per Pallet", true, showFunc: ShowCasePerPalletColumn, nameFunc: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.CasePerPallet.DisplayName);
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Num. of Pallets", true, showFunc: ShowNumOfPalletsColumn, nameFunc: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfPallets.DisplayName);
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Customer", true);
            columns.Add(columnViewModel);

            columnViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map("Billable", true);
            columns.Add(columnViewModel);

            return await ColumnSelector.Init(columns, "Vendor Items", true);
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();
            // Subscribes to the landed-cost panel's Saved event. DestroyInternal removes it with a
            // new delegate for the same method and instance, and delegates of the same method and
            // target compare equal.
            SourceOrderLandedCostLinkedDetailedPanelViewModel.Saved.Add(new EventHandler<EventArgs>(SourceOrderLandedCostLinkedDetailedPanelViewModel_Saved));
        }

        /// <summary>
        /// Full-save rules: errors in any custom dictionary or custom field block saving. Every
        /// non-empty item row except footers must pass IsValid, every non-empty expense must
        /// validate, and there must be at least one item or expense line. The base rules must hold
        /// and the total must not be negative. For example, no items and one valid expense still
        /// passes the line-count check.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (Items == null && Expences==null)
            {
                return false;
            }

            if (CustomDictionaries != null)
            {
                if (CustomDictionaries.Any(x => x.HasErrors))
                {
                    return false;
                }
            }

            if (CustomFields != null)
            {
                if (CustomFields.Any(x => x.HasErrors))
                {
                    return false;
                }
            }

            // Footer rows are left out because they only display group totals. Header and sub-item
            // rows are validated.
            var notEmptyVendorItems = Items.Where(x => !x.IsEmptyItem && !(x is VendorCreditGroupFooterItemViewModel)).ToArray();
            var itemsValid = notEmptyVendorItems.All(c =>c.IsValid());
            
            VendorCreditExpenseViewModel[] allVendorCreditExpenceItems = Expences.Where(x => !x.IsEmptyItem)
                                                                            .ToArray();
            var expenceValid = allVendorCreditExpenceItems.All(x => x.Validate() == ValidationResult.Successful);
            // Combines the checks. A credit with lines whose Total comes out below zero cannot be
            // saved, because IsNegativeTotal must be false.
            return base.CanSave(window) && (notEmptyVendorItems.Length != 0 || allVendorCreditExpenceItems.Length!=0) && itemsValid && expenceValid && !IsNegativeTotal;
        }

        /// <summary>
        /// Draft rules: the custom data must have no errors, the base rules must hold and every
        /// non-empty row must pass IsValid. No line is required, expenses are not validated and a
        /// negative total is allowed.
        /// </summary>
        protected bool CanSaveDraft(BaseChildControl window)
        {
            if (CustomDictionaries != null)
            {
                if (CustomDictionaries.Any(x => x.HasErrors))
                {
                    return false;
                }
            }

            if (CustomFields != null)
            {
                if (CustomFields.Any(x => x.HasErrors))
                {
                    return false;
                }
            }

            var itemsValid = Items.Where(x => !x.IsEmptyItem).All(c => c.IsValid());
            return base.CanSave(window) && itemsValid;
        }

        /// <summary>
        /// Flattens the rows into models. Sub-item rows are skipped because each group header
        /// carries its children in ChildItems, and the header's Qty is copied from its view model
        /// before it is added. AssignIndexes then numbers the result.
        /// </summary>
        private List<VendorCreditItemModel> GetItems(IList<VendorCreditItemViewModel> notEmptyItems)
        {
            var target = new List<VendorCreditItemModel>();

            foreach (var item in notEmptyItems)
            {
                if (item is VendorCreditGroupSubItemViewModel)
                {
                    continue;
                }

                if (item is VendorCreditGroupItemViewModel groupHeader)
                {
                    var savedHeader = groupHeader.Model;
                    savedHeader.Qty = groupHeader.Qty;
                    savedHeader.ChildItems = groupHeader.GroupItems.Select(x => x.Model).ToList();
                    target.Add(savedHeader);
                    continue;
                }

                target.Add(item.Model);
            }

            AssignIndexes(target);
            return target;
        }

        /// <summary>
        /// Also writes custom order data into each model and drops InventoryLocation for rows that
        /// hide their location. Footer and sub-item rows are not added on their own. With no real
        /// line it shows a message and returns null instead of a list.
        /// </summary>
        private IList<VendorCreditItemModel> GetItems()
        {
            var target = new List<VendorCreditItemModel>();

            foreach (var item in Items.Where(x => !x.IsEmptyItem))
            {
                CustomOrderDataManager.MapCustomOrderDataToModel(item.Model, item);
                if (item.NotNeedShowItemLocation)
                {
                    item.Model.InventoryLocation = null;
                }

                if (item is VendorCreditGroupItemViewModel groupHeader)
                {
                    groupHeader.Model.ChildItems = groupHeader.GroupItems.Select(x => x.Model).ToList();
                    target.Add(groupHeader.Model);
                }
                else if (!(item is VendorCreditGroupFooterItemViewModel) && !(item is VendorCreditGroupSubItemViewModel))
                {
                    target.Add(item.Model);
                }
            }

            if (target.Count == 0)
            {
                _messageDialog.Show(Dictionary.m_atleastOneVendorCreditItemErrorMessage, MessageType.Info);
                return null;
            }

            AssignIndexes(target);
            return target;
        }

        /// <summary>
        /// Numbers lines depth-first so each group's children follow their header. For [A, G with
        /// children c1 and c2, B] the indexes are A=0, G=1, c1=2, c2=3, B=4.
        /// </summary>
        private void AssignIndexes(List<VendorCreditItemModel> target)
        {
            var idx = 0;

            foreach (var item in target)
            {
                item.Index = idx;
                idx++;

                if (item.ChildItems != null && item.ChildItems.Any())
                {
                    item.ChildItems.ForEach(s =>
                    {
                        s.Index = idx;
                        idx++;
                    });
                }
            }
        }
        /// <summary>
        /// Runs without being awaited. It loads vendor-specific company data and replaces
        /// TermsAndConditions only when the loaded text is non-empty, so existing terms stay
        /// otherwise. Without a saved vendor it does nothing.
        /// </summary>
        private async void UpdateTermsAndConditions()
        {
            if (SelectedVendor == null || SelectedVendor.Id==null)
            {
                return;
            }
            var data = await _companySettingsProvider.LoadCompanyDataByVendor(SelectedVendor.Id.Value, BusinessObjectType.VendorCredit);
            if(data!=null && !string.IsNullOrEmpty(data.TermsAndConditions))
            {
                TermsAndConditions = data.TermsAndConditions;
            }
        }

        /// <summary>
        /// Calls the base first, then destroys each child panel and sets it to null. It also
        /// detaches the UserTasks handler so the task panel no longer calls back into this view
        /// model.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            TagAttention?.Destroy();
            if (UserTasks != null)
            {
                UserTasks.PropertyChanged -= OnUserTasksPropertyChanged;
                UserTasks.Destroy();
            }

            if (TransactionPanel != null)
            {
                TransactionPanel.Destroy();
                TransactionPanel = null;
            }

            if (AttachFilesList != null)
            {
                AttachFilesList?.Destroy();
                AttachFilesList = null;
            }

            if (OrderCurrencyViewModel != null)
            {
                OrderCurrencyViewModel.Destroy();
                OrderCurrencyViewModel = null;
            }

            if (ItemQuickViewDetailedPanel != null)
            {
                ItemQuickViewDetailedPanel.Destroy();
                ItemQuickViewDetailedPanel = null;
            }

            if (SourceOrderLandedCostLinkedDetailedPanelViewModel!=null)
            {
                SourceOrderLandedCostLinkedDetailedPanelViewModel.Saved.Remove(new EventHandler<EventArgs>(SourceOrderLandedCostLinkedDetailedPanelViewModel_Saved));
                SourceOrderLandedCostLinkedDetailedPanelViewModel.Destroy();
                SourceOrderLandedCostLinkedDetailedPanelViewModel = null;
            }
        }

        /// <summary>
        /// Runs without being awaited. It returns early when CanDelete is false or the user does
        /// not confirm. A saved credit is deleted through the service, and the delete messages
        /// carry its id. If the service reports failure, the window stays open.
        /// </summary>
        private async void DeleteOrder(BaseChildControl baseChildControl)
        {
            if (CanDelete() == false)
            {
                return;
            }

            if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // An unsaved credit has nothing stored, so only the window closes.
            if (Model.Id.HasValue)
            {
                if (!await _vendorCreditService.Delete(Model.Id.Value))
                {
                    return;
                }

                // Two messages are sent: one for vendor credit deletion and one for the removal of
                // a commission-reportable document.
                Messenger.Send(EventMessageTypes.DeleteVendorCredit, Model.Id);
                Messenger.Send(EventMessageTypes.COMMISSION_REPORTABLE_TRANSACTION_DOCUMENT_DELETE, Model.Id);
            }

            _navigationExplorer.CloseWindow(baseChildControl);

            OnWindowClosing();
        }

        private bool CanDeleteExpences()
        {
            return SelectedExpence != null && !SelectedExpence.IsEmptyItem;
        }

        /// <summary>
        /// The totals are recomputed right away so ExpenseTotal and Total drop by the removed
        /// amount.
        /// </summary>
        private void DeleteExpences()
        {
            Expences.Remove(SelectedExpence);
            UpdateTotal();
        }

        /// <summary>
        /// Returns false without prompting when the company setting for the link-items prompt is
        /// off. Otherwise it returns true only for a Yes answer.
        /// </summary>
        private bool CheckAssignVendorItems(CompanySettingsDto settings)
        {
            if (!settings.ShowMessageToLinkItemsToVendor)
                return false;
            
            return _messageDialog.Show(Dictionary.m_youWantToAssignItemsToVendor, MessageType.Question,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }
        /// <summary>
        /// Inserts a placeholder at the selected row's index, pushing that row down. When the
        /// selection is a group sub-item or footer, the new row is a sub-item joined to that
        /// group's header and inherits its hidden state, so inserting at a footer adds a row at the
        /// group's end. Its GroupId is the header model's Id, which is null for an unsaved header.
        /// Row numbers are refreshed afterwards.
        /// </summary>
        private async Task InsertEmptyItem()
        {
            
            if (this.SelectedOrderItem is VendorCreditGroupSubItemViewModel subItem)
            {
                var index = Items.IndexOf(base.SelectedOrderItem);
                var header = subItem.HeaderItem;
                var newItem = await InitEmptyGroupSubItem();
                newItem.HeaderItem = header;
                newItem.GroupId = header.Model.Id;
                newItem.IsHidden = header.IsItemsHidden;
                header.GroupItems.Add(newItem);
                Items.Insert(index, newItem);
                this.SelectedOrderItem = newItem;
            }
            else
            {
                if (this.SelectedOrderItem is VendorCreditGroupFooterItemViewModel footer)
                {
                    var index = Items.IndexOf(base.SelectedOrderItem);
                    var header = footer.HeaderItem;
                    var newItem = await InitEmptyGroupSubItem();
                    newItem.HeaderItem = header;
                    newItem.GroupId = header.Model.Id;
                    newItem.IsHidden = header.IsItemsHidden;
                    header.GroupItems.Add(newItem);
                    Items.Insert(index, newItem);
                    this.SelectedOrderItem = newItem;
                }
                else
                {
                    // The new row is placed by the Insert below, at the selected row's position,
                    // instead of at the end of the grid.
                    var emptyItem = AddNewEmptyOrderItem(false);
                    var index = Items.IndexOf(this.SelectedOrderItem);
                    Items.Insert(index, emptyItem);
                    this.SelectedOrderItem = emptyItem;
                }
            }
            UpdateRowNumbers();
        }

        private bool CanInsertEmptyItem()
        {
            return this.SelectedOrderItem != null;
        }

        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            // Zone lookup with the usual replace-or-append paging. The result is true when the
            // page had zones.
            var items = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));
            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(items);
            }
            else
            {
                Zones.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // Warehouse lookup with the same paging rules as the zone lookup.
            var items = await _warehouseService.Search(filter.GetNameFilter());
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Collects currency lines from every non-placeholder, non-footer item row and every real
        /// expense, and hands the current Total to the currency panel.
        /// </summary>
        private void ShowCurrency()
        {
            var notEmptyItems = Items.Where(x => !x.IsEmptyItem && !(x is VendorCreditGroupFooterItemViewModel)).ToList();
            // GetItemsForSave also writes custom data into the models, rebuilds group ChildItems
            // and reassigns indexes, so opening the currency panel updates the models as a side
            // effect.
            var items = GetItemsForSave(notEmptyItems).Select(x => _orderCurrencyItemMapper.Map(x, false)).ToList();
            var expenses =
                Expences.Where(x => !x.IsEmptyItem)
                    .Select(x => _orderCurrencyItemMapper.Map(x.Model));
            items.AddRange(expenses);
            OrderCurrencyViewModel.Total = Total;
            OrderCurrencyViewModel.Show(items);
        }

        private void AddNewWarehouse(string name)
        {
            // The editor reads these parameters: a null Id means a new warehouse, and AddNewSearch
            // prefills the typed name.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var dialogResult = _navigationExplorer.ShowWarehouseEdit();
            // The warehouse changes only when the dialog returns true and provides a WarehouseDto.
            // A cancelled or closed dialog leaves the selection as it was.
            if (dialogResult.Result.HasValue)
            {
                if (dialogResult.Result.Value && dialogResult.HasOutputResult<WarehouseDto>())
                {
                    Warehouse = dialogResult.GetOutputResult<WarehouseDto>();
                }
            }
        }

        /// <summary>
        /// Finds the row by its InternalUniqueId and sets its Amount. If no row matches, nothing
        /// happens.
        /// </summary>
        private void ApplyAmount(ApplyAmountActionParam param)
        {
            var target = Items.FirstOrDefault(x => x.Model.InternalUniqueId == param.UniqueNumber);
            if (target != null)
            {
                target.Amount = param.Amount;
            }
        }

        /// <summary>
        /// Awaits Initialize before adding the row, so the expense is fully set up when it appears.
        /// With needAdd false, the caller places the row itself.
        /// </summary>
        public async Task<VendorCreditExpenseViewModel> AddNewEmptyExpence(bool needAdd = true)
        {
            VendorCreditExpenseViewModel emptyItem = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditExpenseViewModel>();
            emptyItem.ParentViewModel = this;
            emptyItem.IsEmptyItem = true;
            await emptyItem.Initialize();

            if (needAdd)
                Expences.Add(emptyItem);
            return emptyItem;
        }

        public VendorCreditItemViewModel AddNewEmptyItem(bool needAdd = true)
        {
            VendorCreditItemViewModel emptyItem = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditItemViewModel>();
            emptyItem.ParentViewModel = this;
            // The item cost can be edited on new rows only while the credit itself is unsaved.
            emptyItem.CanChangeItemCost = !Id.HasValue;
            emptyItem.IsEmptyItem = true;
            // Initialize runs in the background via Forget, so the row is added before it finishes
            // initializing.
            emptyItem.Initialize().Forget();

            if (needAdd)
                Items.Add(emptyItem);

            return emptyItem;
        }

        /// <summary>
        /// Creates and initializes a group sub-item placeholder without adding it anywhere. The
        /// caller must set HeaderItem and GroupId, add it to the header's GroupItems and insert it
        /// into Items.
        /// </summary>
        public async Task<VendorCreditGroupSubItemViewModel> InitEmptyGroupSubItem()
        {
            var emptyItem = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditGroupSubItemViewModel>();
            emptyItem.ParentViewModel = this;
            emptyItem.IsEmptyItem = true;
            await emptyItem.Initialize();

            return emptyItem;
        }

        /// <summary>
        /// Recomputes the four carton and pallet column flags from the current switches and
        /// form-builder settings.
        /// </summary>
        private void ColumnsVisibility()
        {
            ShowUnitPerCase = ShowUnitPerCaseColumn();
            ShowNumOfCases = ShowNumOfCasesColumn();
            ShowCasePerPallet = ShowCasePerPalletColumn();
            ShowNumOfPallets = ShowNumOfPalletsColumn();
        }
        
        private bool ShowUnitPerCaseColumn()
        {
            // True only when cartons are on and the form-builder field has LineItems among its
            // display options. Any null along the chain makes the comparison false.
            return UseCartons && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions
                ?.Any(x => x.Type == DisplaySelectorType.LineItems) == true;
        }

        private bool ShowNumOfCasesColumn()
        {
            return UseCartons && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions
                ?.Any(x => x.Type == DisplaySelectorType.LineItems) == true;
        }

        private bool ShowCasePerPalletColumn()
        {
            // Pallet columns follow the same rule as the carton columns but depend on UsePallets.
            return UsePallets && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions
                ?.Any(x => x.Type == DisplaySelectorType.LineItems) == true;
        }

        private bool ShowNumOfPalletsColumn()
        {
            return UsePallets && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions
                ?.Any(x => x.Type == DisplaySelectorType.LineItems) == true;
        }

        private bool ShowBrandColumn()
        {
            return UseBrands;
        }

        private bool ShowCategoryColumn()
        {
            return UseCategories;
        }

        private void OpenVendorEdit()
        {
            // The vendor id may be null when no vendor is selected. It is passed to the navigation
            // helper as it is.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, SelectedVendor?.Id);
        }

        private bool CanOpenVendorList()
        {
            return SelectedVendor?.Id != null;
        }

        private void OpenVendorList()
        {
            // Passes the vendor name so the list screen can open filtered to it. It relies on
            // CanOpenVendorList having checked that a vendor is selected.
            ViewParams["OpenVendorListName"] = SelectedVendor.Name;
            _navigationExplorer.ShowVendorList();
        }

        private bool ValidateShippingAddress()
        {
            // Checks the shipping address against the configured address-validation rule.
            return _addressManager.ValidateAddress(AddressValidationSettingsRule, OrderShippingAddress);
        }

        /// <summary>
        /// Opens the label editor prefilled with the typed name. An active label that comes back is
        /// put at the top of Labels and added to the selection. SelectedLabels is created first
        /// when it is null. Inactive or missing results change nothing.
        /// </summary>
        private void AddNewLabel(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var label = _navigationExplorer.ShowLabelEditDialog().GetOutputResult<LabelDto>();
            if (label != null && !label.IsInactive)
            {
                Labels.Insert(0, label);
                if (SelectedLabels == null)
                {
                    SelectedLabels = new List<LabelDto>();
                }

                SelectedLabels.Add(label);
                // Adding to the list does not notify the view by itself, so the property change is
                // raised explicitly.
                RaisePropertyChanged(() => SelectedLabels);
            }
        }

        /// <summary>
        /// Re-raises the task counts under this view model's property names. The check relies on
        /// UserTasks using the same property names as the forwarding properties here.
        /// </summary>
        private void OnUserTasksPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OpenUserTasksCount))
            {
                RaisePropertyChanged(() => OpenUserTasksCount);
                return;
            }

            if (e.PropertyName == nameof(CompletedUserTasksCount))
            {
                RaisePropertyChanged(() => CompletedUserTasksCount);
            }
        }

        /// <summary>
        /// Runs without being awaited. For rows with both an item and a location, it loads stock
        /// for each item/location pair in the selected warehouse. Rows whose pair is missing from
        /// the result lose their location, and the others get AvailableInStock updated. Without a
        /// warehouse it does nothing.
        /// </summary>
        private async void UpdateLocations()
        {
            if (Warehouse == null)
            {
                return;
            }

            var correctItems = Items.Where(
                                        x => !x.IsEmptyItem
                                        && x.SelectedItem != null
                                        && x.SelectedLocation != null
                                    ).ToList();

            // No server request is made when no row has both an item and a location.
            if (correctItems.Count == 0)
                return;

            var keyValuePairs = correctItems.Select(x =>
                    new KeyValuePair<long, long>(
                        x.SelectedItem.Id.Value,
                        x.SelectedLocation.Id.Value
                    )
            ).ToList();

            var inStocks = await _inventoryLocationService.
                                LoadInStockForLocations(
                                    keyValuePairs,
                                    Warehouse.Id.Value
                                );

            foreach (var item in correctItems)
            {
                var locationInStock = inStocks.FirstOrDefault(
                                        x => x.ItemId == item.SelectedItem.Id.Value
                                    && x.Id == item.SelectedLocation.Id.Value
                                    );

                if (locationInStock == null)
                {
                    item.SelectedLocation = null;
                    continue;
                }

                item.SelectedLocation.AvailableInStock = locationInStock.Qty.Value;
                item.RaiseLocation();
            }
        }

        protected override async Task<bool> CloseMdi(IBaseChildControl window)
        {
            // CloseOrder decides whether closing may go on. When it returns false the window stays
            // open and nothing is destroyed.
            if (await CloseOrder(window, false) == false)
            {
                return false;
            }

            DestroyInternal();
            OnWindowClosing();

            return true;
        }

        /// <summary>
        /// Returns true when it handled Escape by hiding a visible attachment panel. Otherwise it
        /// returns false, so Escape is handled elsewhere.
        /// </summary>
        public bool EscapeHandle()
        {
            if (AttachFilesList.IsVisiblePanel)
            {
                AttachFilesList.IsVisiblePanel = false;
                return true;
            }

            return false;
        }


        private void ShowLinkedLandedCost()
        {
            // Shows the documents this credit's landed cost is linked to.
            SourceOrderLandedCostLinkedDetailedPanelViewModel.Show(LandedOrderLinkedToDocuments);
        }

        /// <summary>
        /// Sums the amounts of expense rows that have one and of non-placeholder, non-footer item
        /// rows. Unlike UpdateTotal, group header rows are included here. Items of 100 and an
        /// expense of 20 give 120.
        /// </summary>
        private decimal GetCurrentAmount()
        {
            var notEmptyItems = OrderItems.Where(x => !x.IsEmptyItem && !(x is VendorCreditGroupFooterItemViewModel));
            return Expences.Where(x=>x.Amount.HasValue).Sum(x => x.Amount.Value) + notEmptyItems.Where(x => x.Amount.HasValue).Sum(x => x.Amount.Value);
        }

        /// <summary>
        /// Save runs the full save (SaveInternal), which stores the credit and closes the window.
        /// </summary>
        protected override Task<bool> Save(BaseChildControl window) => SaveInternal(window);

        /// <summary>
        /// Full save. The landed-cost check runs before the save because it sets
        /// NeedToUnlinkAllLandedCost on the model that is about to be saved. The landed-cost screen
        /// opens only after the save, when Model.Id is known.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool skipClose = false)
        {
            var isNewOrder = !Model.Id.HasValue;
            var allocateUnlinkedAmount = false;

            // For a saved credit applied as landed cost, the current absolute amount is compared
            // with the absolute linked amount. With 150 linked and 120 now, 120 < 150, so all
            // landed-cost links are marked for unlinking and the user is asked whether to
            // reallocate.
            if (Model.Id != null && Model.AppliedAsLandedCost)
            {
                var linkedAmout = Model.LandedOrderLinkedToDocuments.Sum(x => x.LandedCostAmount);
                if (Math.Abs(GetCurrentAmount()) < Math.Abs(linkedAmout))
                {
                    Model.NeedToUnlinkAllLandedCost = true;
                    allocateUnlinkedAmount = _messageDialog.Show(Dictionary.m_wantToAllocateAmount, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                }
            }

            // The tag prompt needs the save to finish first; isNewOrder was captured beforehand
            // because the save fills Model.Id. This is the full save, not a draft.
            await SaveDraftInternal(false);
            await ShowAssignTagDialogOnFirstSave(isNewOrder);

            // When the user agreed to reallocate, the landed-cost screen opens with this credit as
            // the source order and the previously linked order items as targets. Links without an
            // order-item id are left out.
            if (allocateUnlinkedAmount)
            {
                var linkedToItemsDocuments = Model.LandedOrderLinkedToDocuments
                    .Where(x => x.LinkedToOrderItemId.HasValue)
                    .Select(x => new NameDto
                    {
                        Id = x.LinkedToOrderItemId.Value,
                        BusinessObjectType = x.LinkedToOrderItemType
                    })
                    .ToList();
                var landedOrder = new NameDto
                {
                    Id = Model.Id,
                    Name = Number,
                    BusinessObjectType = BusinessObjectType.VendorCredit
                };
                ViewParams["InputParameter"] = new LandedCostInputParameter
                {
                    SourceOrders = new List<NameDto> { landedOrder },
                    Entities = linkedToItemsDocuments
                };
                _navigationExplorer.ShowLandedCost();
            }

            // Tells other screens that the credit was saved. The message carries the model.
            Messenger.Send(EventMessageTypes.USER_SAVED_VENDORCREDIT_MODEL, Model);
            // For an existing credit still applied as landed cost, the user is asked to distribute
            // any unlinked amount. If there is none, the model's unallocated amount is compared
            // with the server's, and 50 locally against 30 on the server prompts too. In the
            // prompt branches this method does not close the window. Otherwise it closes unless
            // skipClose is set.
            if (!IsNew && Model.AppliedAsLandedCost && !Model.NeedToUnlinkAllLandedCost)
            {
                if (HasUnlinkedLandedCost)
                {
                    AskToOpenLandedCost(window, Dictionary.YouWantToDistributeUnlinkedAmount);
                }
                else
                {
                    var amount = await _landandedCostService.GetVendorCreditLandedCostUnallocatedAmount(Model.Id.Value);
                    if (Model.LandedCostUnallocatedAmount > amount)
                    {
                        AskToOpenLandedCost(window, Dictionary.YouWantToDistributeIncreasedAmount);
                    }
                    else if (!skipClose)
                    {
                        _navigationExplorer.CloseWindow(window);
                    }
                }
            }
            else
            {
                if (!skipClose) 
                    _navigationExplorer.CloseWindow(window);
            }

            return true;
        }

        /// <summary>
        /// Builds the placeholder row used by the base class. Unlike AddNewEmptyItem, it does not
        /// set CanChangeItemCost.
        /// </summary>
        protected override VendorCreditItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            VendorCreditItemViewModel emptyItem = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditItemViewModel>();
            emptyItem.ParentViewModel = this;
            emptyItem.IsEmptyItem = true;
            emptyItem.Initialize().Forget();

            if (needAdd)
                OrderItems.Add(emptyItem);

            return emptyItem;
        }

        /// <summary>
        /// The externalRefresh flag is not used. Every refresh reloads through RefreshInternal.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await RefreshInternal();
        }

        /// <summary>
        /// A non-blank name runs a first-page vendor search under the busy indicator, which
        /// replaces Vendors. Both paths return null, so AddNewVendor always goes on to the vendor
        /// editor.
        /// </summary>
        private async Task<VendorListDto> SearchVendorsByNameIdCombined(string name)
        {
            
            if (!string.IsNullOrWhiteSpace(name))
            {
                Wait(true);
                var sfilter = new SearchFilterModel
                {
                    Skip = 0,
                    OrderBy = "name",
                    Query = name
                };
                var result = await SearchVendorsByName(sfilter);
                Wait(false);
                
            }
            return null;
        }

        private void UpdateVendor(VendorListDto vendorListDto)
        {
                // Selecting the vendor goes through the SelectedVendor property, so any logic
                // attached to that setter runs.
                SelectedVendor = vendorListDto;
            
        }
        private void OpenItemQuickView(long? itemId)
        {
            if(!itemId.HasValue)
            {
                return;
            }
            ItemQuickViewDetailedPanel.Show(itemId.Value);
        }

        /// <summary>
        /// Every property change outside a suppressed block marks the screen as changed;
        /// CheckChangedAndQuickSave and printing read that flag.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            // Only a change that the base reports as applied sets Changed. Assigning an equal
            // value does not.
            if (!SuppressPropertyChange && result)
            {
                Changed = true;
            }

            return result;
        }

        /// <summary>
        /// Returns false for a null row, for a focus loss that LostFocusHelper rejects and for
        /// placeholder rows. In carton mode with automatic round-up, the row's quantity is rounded
        /// one second after focus leaves.
        /// </summary>
        private async Task<bool> LostFocusItemQty(VendorCreditItemViewModel item)
        {
            if (item == null)
                return false;

            if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
                return false;

            if (item.IsEmptyItem)
                return false;

            if (UseCartons && AutomaticallyRoundUpQty)
            {
                await Task.Delay(1000);
                item.Roundup();
            }

            return true;
        }

        private void BulkRoundUp()
        {
            // Rounds every non-placeholder row, including group rows, whatever UseCartons or
            // AutomaticallyRoundUpQty are set to.
            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem))
            {
                item.Roundup();
            }
        }

        #region Report Actions
        private async Task<bool> PrintReportInternal(BaseChildControl window, bool quickPrint = false, bool isEmail = false, bool printCurrency = false)
        {
            // A changed or never-saved credit goes through the quick-save prompt with the printing
            // text. Cancel or a failed check stops printing, while answering No continues without
            // saving.
            if (Changed || Model.Id == null)
            {
                if (!await CheckChangedAndQuickSave(null, true))
                {
                    return false;
                }
            }

            // E-mail goes through the print service, which saves the report and opens the e-mail
            // with it attached; otherwise the report is printed or previewed.
            if (isEmail)
            {
                return await EmailInternal(printCurrency);
            }

            // Builds the report model and its item list for the chosen currency and quick-print
            // options, then prints or previews.
            var param = GetReportParamModel(printCurrency, quickPrint);
            return await _vendorCreditPrintService.PrintReport(window, param.Model, param.Items, printCurrency, quickPrint);
        }
        #endregion

        /// <summary>
        /// Shows and expands the delivery totals, initializes them and then runs UpdateTotal so
        /// they hold current figures. Without a panel it does nothing.
        /// </summary>
        public async Task InitDeliveryTotals()
        {
            if (TransactionPanel?.DeliveryTotals == null)
                return;

            TransactionPanel.ShowDeliveryTotals = true;
            TransactionPanel.DeliveryTotals.IsExpanded = true;
            await TransactionPanel.DeliveryTotals.Initialize();
            UpdateTotal();
        }

        /// <summary>
        /// Deletion is allowed only for a real row that is neither a footer nor a group sub-item.
        /// </summary>
        private bool CanDelete()
        {
            if (SelectedItem == null
                || SelectedItem.IsEmptyItem
                || SelectedItem is VendorCreditGroupFooterItemViewModel
                || SelectedItem is VendorCreditGroupSubItemViewModel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores a detached copy of the line with its Id cleared. A copied sub-item loses its
        /// group link, so it pastes as a standalone line. A copied header gets fresh copies of its
        /// children with Id and GroupId cleared, so pasting creates a whole new group. The group
        /// checks look at SelectedOrderItem even when src is passed.
        /// </summary>
        private void CopyLineItem(VendorCreditItemModel src)
        {
            if (src == null)
            {
                src = this.SelectedOrderItem.Model;
            }

            var copy = src.Copy();
            copy.Id = null;
            if (SelectedOrderItem is VendorCreditGroupSubItemViewModel)
            {
                //remove 'masterlike' data
                copy.GroupId = null;
                copy.OrderedInGroup = null;
            }
            else
            {
                if (SelectedOrderItem is VendorCreditGroupItemViewModel item)
                {
                    //remove 'detail like' data from header copy
                    copy.ChildItems = item.GroupItems.Select(x => {
                        var child = x.Model.Copy();
                        child.Id = null;
                        child.GroupId = null;
                        return child;
                    }).ToList();
                }
            }
            this._savedItem = copy;
            // Paste was disabled while the clipboard was empty, so its availability is refreshed
            // now.
            this.PasteLineItemCommand.RaiseCanExecuteChanged();
        }

        private bool CanCopyLineItem(VendorCreditItemModel item)
        {
            // Copying needs a selected row that is neither a footer nor a placeholder.
            if (item != null || this.SelectedOrderItem != null)
            {
                return !(this.SelectedOrderItem is VendorCreditGroupFooterItemViewModel)
                    && !this.SelectedOrderItem.IsEmptyItem; //no sense to copy empty
            }

            return false;
        }

        private bool CanPasteLineItem()
        {
            return this._savedItem != null;
        }
        /// <summary>
        /// Pastes just after the last non-placeholder row, so the new lines land before the
        /// trailing placeholder. With rows [A, B, placeholder], B is at index 1 and the paste goes
        /// to index 2. With no real rows the index starts at -1 and the paste goes to 0. The
        /// clipboard is copied again on every paste, so it can be pasted many times.
        /// </summary>
        private async Task PasteLineItem()
        {
            var itemIndex = Items.LastOrDefault(x => !x.IsEmptyItem);
            var index = itemIndex != null ? this.Items.IndexOf(itemIndex) : -1;

            if (this._savedItem.ChildItems == null)
            {
                var target = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditItemViewModel>();
                target.ParentViewModel = this;
                var newOms = this._savedItem.Copy();
                // A fresh InternalUniqueId keeps the pasted row apart from its source, since
                // ApplyAmount looks rows up by this value.
                newOms.InternalUniqueId = Guid.NewGuid();
                await target.Initialize();
                target.Map(newOms, newOms.Item);
                this.Items.Insert(++index, target);
                target.RaisePropertiesChanged();
                // Validation errors are raised after the row is in the grid so the view can show
                // them on the pasted cells.
                await target.RaiseErrorsChangedDelayed();
            }
            else
            { //paste group header, footer, items

                var newOffOrderItems = new List<VendorCreditItemViewModel>();

                //header
                var groupRootOrderItem = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditGroupItemViewModel>();
                groupRootOrderItem.ParentViewModel = this;
                await groupRootOrderItem.Initialize();
                var newHeader = this._savedItem.Copy();

                groupRootOrderItem.Map(newHeader, newHeader.Item);
                // The children of an assembly item start hidden under their header.
                groupRootOrderItem.IsItemsHidden = newHeader.Item?.Type == Shared.Common.Enums.Item.ItemType.AssemblyItem;
                newOffOrderItems.Add(groupRootOrderItem);

                //items
                foreach (var item in this._savedItem.ChildItems)
                {
                    var groupOrderItem = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditGroupSubItemViewModel>();
                    groupOrderItem.ParentViewModel = this;
                    groupOrderItem.HeaderItem = groupRootOrderItem;
                    groupOrderItem.IsHidden = groupRootOrderItem.IsItemsHidden;
                    await groupOrderItem.Initialize();
                    var newOms = item.Copy();
                    groupOrderItem.Map(newOms, newOms.Item);
                    newOffOrderItems.Add(groupOrderItem);

                    // Each child is also registered in the header's GroupItems, which
                    // UpdateGroupItemsQty, UpdateFooterAmount and deletion use.
                    groupRootOrderItem.GroupItems.Add(groupOrderItem);
                }

                //footer
                if (groupRootOrderItem.Model.OrderItemGroupMode != OrderItemGroupMode.Hide)
                {
                    var groupFooterOrderItem = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditGroupFooterItemViewModel>();
                    groupFooterOrderItem.ParentViewModel = this;
                    groupFooterOrderItem.HeaderItem = groupRootOrderItem;
                    await groupFooterOrderItem.Initialize();

                    newOffOrderItems.Add(groupFooterOrderItem);
                    groupRootOrderItem.FooterItem = groupFooterOrderItem;
                }

                //add actual items at end
                foreach (var item in newOffOrderItems)
                {
                    // Header, children and footer are inserted one after another, so the group
                    // stays together in the grid.
                    this.Items.Insert(++index, item);
                    item.RaisePropertiesChanged();
                    await item.RaiseErrorsChangedDelayed();
                }

                // Group quantities and the footer amount are recomputed once every row is in
                // place.
                groupRootOrderItem.UpdateGroupItemsQty();
                groupRootOrderItem.UpdateFooterAmount();
            }

            UpdateRowNumbers();
            UpdateTotal();
        }

        /// <summary>
        /// Selecting a header removes the whole group: its sub-items, footer and header. Deleting
        /// the only sub-item of a group also removes the header and footer. Any other sub-item is
        /// removed alone, and its header's quantities and footer amount are recomputed. Row numbers
        /// and totals are refreshed afterwards.
        /// </summary>
        public void DeleteOrderItems()
        {
            if (SelectedItem is VendorCreditGroupItemViewModel header)
            {
                Items.RemoveRange(header.GroupItems);
                Items.Remove(header.FooterItem);
                Items.Remove(SelectedItem);
            }
            else
            {
                var currentItemViewModel = SelectedItem;
                if (currentItemViewModel is VendorCreditGroupSubItemViewModel subItem)
                {
                    // This is true only when the selected sub-item is the group's single member.
                    if (subItem.HeaderItem.GroupItems.All(x => x == subItem))
                    {
                        Items.Remove(subItem.HeaderItem);
                        Items.Remove(subItem.HeaderItem.FooterItem);
                        Items.Remove(subItem);
                    }
                    else
                    {
                        Items.Remove(subItem);
                        //remove child
                        var parent = subItem.HeaderItem;
                        parent.GroupItems.Remove(subItem);
                        parent.UpdateGroupItemsQty();
                        parent.UpdateFooterAmount();
                    }
                }
                else
                {
                    Items.Remove(SelectedItem);
                }
            }

            UpdateRowNumbers();
            UpdateTotal();
        }


        public void UpdateTotal()
        {
            // Header and footer rows are left out of the item sum. Sub-item and plain rows with an
            // amount are summed, then rounded by RoundHelper.
            decimal totalAmount = Items.Where(orderItem => orderItem.Amount.HasValue && !(orderItem is VendorCreditGroupFooterItemViewModel) && !(orderItem is VendorCreditGroupItemViewModel)).Sum(orderItem => orderItem.Amount.Value);
            SubTotal = RoundHelper.RoundTotal(totalAmount);

            // Placeholder expenses are left out. Total is the sum of the two rounded parts, so
            // items of 100 and expenses of 25 give a Total of 125.
            var totalExpenseAmount = Expences.Where(x => !x.IsEmptyItem).Where(x => x.Amount.HasValue).Sum(x => x.Amount.Value);
            ExpenseTotal = RoundHelper.RoundTotal(totalExpenseAmount);

            Total = SubTotal + ExpenseTotal;
            // IsNegativeTotal depends on Total, so its change is raised here for the view and for
            // CanSave.
            RaisePropertyChanged(nameof(IsNegativeTotal));

            var notEmptyItems = Items.Where(x => !x.IsEmptyItem && !(x is VendorCreditGroupFooterItemViewModel) && !(x is VendorCreditGroupItemViewModel)).ToList();
            if (TransactionPanel?.DeliveryTotals != null)
            {
                TransactionPanel.DeliveryTotals.TotalQty = notEmptyItems.Sum(x => x.Qty);
                // TotalSku counts distinct item ids, so two lines for the same item count as one
                // SKU.
                TransactionPanel.DeliveryTotals.TotalSku = notEmptyItems.Where(x=> x.SelectedItem?.Id != null)
                    .Select(x => x.SelectedItem.Id.Value).Distinct().ToList().Count;
                TransactionPanel.DeliveryTotals.TotalAmount = SubTotal;
            }
        }

        /// <summary>
        /// Saves without closing the screen and without the full-save landed-cost checks, as a
        /// draft unless draft is false (the full save of SaveInternal). The
        /// clipboard line is cleared before the save, so a line copied before saving cannot be
        /// pasted afterwards.
        /// </summary>
        protected async Task<bool> SaveDraftInternal(bool draft = true)
        {

            // Footers are dropped here, and GetItemsForSave also skips sub-items because each
            // header carries its children in ChildItems.
            var notEmptyItems = OrderItems.Where(x => !x.IsEmptyItem && !(x is VendorCreditGroupFooterItemViewModel)).ToList();
            var items = GetItemsForSave(notEmptyItems);

            // Holds the expense rows that are not placeholders. Their models are what gets saved.
            var emptyExpences = Expences.Where(x => !x.IsEmptyItem).ToList();
            var savedExpences = emptyExpences.Select(x => x.Model).ToList();
            Model.VendorCreditJournalEntryItems = VendorCreditJournalEntryItemViewModels?.Select(x => x.Model).ToList();

            // The vendor is copied into the model only while the credit is unsaved; after that,
            // changing SelectedVendor does not change the model's vendor.
            if (Model.Id == null)
            {
                Model.Vendor = SelectedVendor;
            }

            _savedItem = null;
            // Both service calls receive the same arguments. Only the draft flag chooses between
            // SaveDraft and Save.
            var result = draft
                ? await _vendorCreditService.SaveDraft(Model, items, savedExpences, LinkItemDescriptionToVendor, CreatedFromBill)
                : await _vendorCreditService.Save(Model, items, savedExpences, LinkItemDescriptionToVendor, CreatedFromBill);

            Changed = false;

            // The currency panel is kept: the editor stays open after a draft save.

            if (Model.Id == null)
            {
                // The service result becomes the id only on the first save, and the creation
                // message is sent only then.
                Model.Id = result;
                Messenger.Send(EventMessageTypes.USER_CREATED_VENDORCREDIT_MODEL, Model);
            }

            // Files attached before the first save are uploaded now that the credit has an id.
            AttachFilesList.SourceId = Model.Id;
            await UploadAttachedQueue(Model.Id);

            return true;
        }

        private bool CanLinkExpenceExpenses()
        {
            // Needs a real expense row with an account chosen.
            return SelectedExpence != null && !SelectedExpence.IsEmptyItem && SelectedExpence.ChartOfAccount != null;
        }

        /// <summary>
        /// Passes the expense id, the linking mode and the current pending links to the
        /// linked-expenses dialog. After a confirmed dialog, an unsaved expense keeps the chosen
        /// links on its model and shows their names. A saved expense reloads its links with
        /// SearchExpenses(null). A cancelled dialog changes nothing.
        /// </summary>
        private void LinkExpenceExpenses()
        {
            ViewParams["ExpenseId"] = SelectedExpence.Model.Id;
            ViewParams["IsBillLinking"] = false;
            ViewParams["IsItem"] = false;
            ViewParams["LinkedExpenses"] = SelectedExpence.Model.CreateLinkedExpenses;
            var dialogResult = _navigationExplorer.LinkedExpensesDialog();

            if (dialogResult.Result.HasValue)
            {
                if (dialogResult.Result.Value)
                {
                    if (!SelectedExpence.Model.Id.HasValue)
                    {
                        SelectedExpence.Model.CreateLinkedExpenses =
                            dialogResult.GetOutputResult<List<ExpenseItemModel>>();
                        SelectedExpence.LinkedExpenses = SelectedExpence.Model.CreateLinkedExpenses.Select(x => x.Name).ToList();
                        SelectedExpence.HasLinkedExpenses = SelectedExpence.LinkedExpenses.Count > 0;
                    }
                    else
                    {
                        SelectedExpence.SearchExpenses(null);
                    }
                }
            }
        }

        private bool CanItemLinkExpenses()
        {
            return SelectedItem != null && !SelectedItem.IsEmptyItem && SelectedItem.SelectedItem != null;
        }

        /// <summary>
        /// Works like LinkExpenceExpenses but for the selected item row, with IsItem set to true.
        /// For an unsaved row only LinkedExpenses is updated, and a null selection from the dialog
        /// is allowed.
        /// </summary>
        private void LinkExpenses()
        {
            ViewParams["ItemId"] = SelectedItem.Id;
            ViewParams["IsBillLinking"] = false;
            ViewParams["IsItem"] = true;
            ViewParams["LinkedExpenses"] = SelectedItem.Model.CreateLinkedExpenses;
            var dialogResult = _navigationExplorer.LinkedExpensesDialog();

            if (dialogResult.Result.HasValue)
            {
                if (dialogResult.Result.Value)
                {
                    if (!SelectedItem.Id.HasValue)
                    {
                        SelectedItem.Model.CreateLinkedExpenses =
                            dialogResult.GetOutputResult<List<ExpenseItemModel>>();
                        SelectedItem.LinkedExpenses = SelectedItem.Model.CreateLinkedExpenses?.Select(x => x.Name).ToList();
                    }
                    else
                    {
                        SelectedItem.SearchExpenses(null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs without being awaited. After the name search, the vendor editor opens prefilled
        /// with the typed name. A vendor that comes back with an id is loaded as a list entry,
        /// placed at the top of Vendors and selected.
        /// </summary>
        private async void AddNewVendor(string vendorName)
        {
            var vendor = await SearchVendorsByNameIdCombined(vendorName);
            if (vendor != null)
            {
                UpdateVendor(vendor);
                return;
            }

            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorName;
            ViewParams["InputParameter"] = true;
            var newVendor = _navigationExplorer.ShowVendorEditDialog().GetOutputResult<VendorModel>();
            if (newVendor != null && newVendor.Id.HasValue)
            {
                vendor = await _vendorService.LoadById(newVendor.Id.Value);
                Vendors.Insert(0, vendor);
                UpdateVendor(vendor);
            }
        }

        /// <summary>
        /// Flattens rows into save models and writes each row's custom order data into its model,
        /// including every child of a group. Sub-item rows are skipped because they are saved
        /// through their header. ChildItems is rebuilt on each call, so it always matches the
        /// current GroupItems. AssignIndexes then numbers the lines depth-first.
        /// </summary>
        private List<VendorCreditItemModel> GetItemsForSave(List<VendorCreditItemViewModel> notEmptyItems)
        {
            var target = new List<VendorCreditItemModel>();

            foreach (var item in notEmptyItems)
            {
                if (item is VendorCreditGroupSubItemViewModel)
                {
                    continue;
                }

                if (item is VendorCreditGroupItemViewModel groupHeader)
                {
                    var savedHeader = groupHeader.Model;
                    CustomOrderDataManager.MapCustomOrderDataToModel(savedHeader, groupHeader);

                    var children = new List<VendorCreditItemModel>();
                    foreach (var child in groupHeader.GroupItems)
                    {
                        CustomOrderDataManager.MapCustomOrderDataToModel(child.Model, child);
                        children.Add(child.Model);
                    }
                    
                    savedHeader.ChildItems = children;
                    target.Add(savedHeader);
                }else
                {
                    CustomOrderDataManager.MapCustomOrderDataToModel(item.Model, item);
                    target.Add(item.Model);
                }
            }

            AssignIndexes(target);
            return target;
        }

        /// <summary>
        /// Explicit interface implementation that reads and writes the view model's own Id.
        /// </summary>
        long? IIdModel.Id
        {
            get
            {
                return Id;
            }
            set
            {
                Id = value;
            }
        }

        private void RaiseAttentionEntriesCountChanged()
        {
            // Called after a local attention change so the badge count shown in the view updates.
            RaisePropertyChanged(() => AttentionEntriesCount);
        }

        /// <summary>
        /// Gathers the inputs for vendor routing zone prefill. Missing vendor, address or zone
        /// values are passed as null.
        /// </summary>
        private VendorRoutingZoneContext GetVendorRoutingZoneContext()
        {
            return new VendorRoutingZoneContext
            {
                IsNew = IsNew,
                VendorId = SelectedVendor?.Id,
                OrderBillingZip = OrderBillingAddress?.Zip,
                VendorBillingZip = SelectedVendor?.BillingAddressZip,
                CurrentShippingZoneId = ShippingZone?.Id
            };
        }

        private void SetRequestedPickupDate(DateTime? date)
        {
            // Sets RequestedPickupDate through its property, so any change handling on that
            // property runs.
            RequestedPickupDate = date;
        }
    }
}
