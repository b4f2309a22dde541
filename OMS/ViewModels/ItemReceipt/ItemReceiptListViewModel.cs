/*
 * Drives the item receipt list screen, which shows receipts and returns, searches them, and acts
 * on the rows the user has ticked. A search copies the tab's filter into the shared Filter and
 * reloads through the base list class, and the Receive or Return type decides whether status
 * filtering applies. The Selected flags on the rows feed the return, label printing, bulk printing
 * and Excel export actions. When the messenger reports receipts, credits, memos or deletions, the
 * parent tab reruns its search. Parent must be assigned for busy indication, messenger-driven
 * refreshes and purchase order quick views to work.
 */
#region using

using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.CashRegister;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Core.Settings;
using OMS.Domain.Models.ItemReceipt;
using OMS.Helpers.Report;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Resources;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using System.IO;
using System.Windows;
using Dictionary = OMS.Resources.Dictionary;

#endregion using

namespace OMS.ViewModels.ItemReceipt
{
    /// <summary>
    /// List view model for item receipt rows, and also the parent that the row view models report
    /// their selection changes to.
    /// </summary>
    public class ItemReceiptListViewModel : ListViewModel<ItemReceiptListItemModel, ItemReceiptFilter, ItemReceiptListItemViewModel>,
                                            ISelectableParentViewModel
    {
        private readonly NavigationExplorer _explorer;
        private readonly MessageDialog _messageDialog;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
        private readonly ModulesSettingsStorage _moduleSettingsStorage;
        private readonly SecurityManager _securityManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly ItemReceiptPrintService _itemReceiptPrintService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        /// <summary>
        /// Backing value for SelectAll. It is written through the explicit interface setter,
        /// recomputed by ChildSelectionChanged and reset to false by each Search.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// Starts as true in InitializeInternal and is then set on each Search from the filter's
        /// type.
        /// </summary>
        private bool _isReceive;

        /// <summary>
        /// Held weakly, so this list does not by itself keep the tab view model reachable. Parent
        /// yields null when it was never set or has been collected.
        /// </summary>
        private WeakReferenceEx<ItemReceiptTabListViewModel> _parentViewModel;
        /// <summary>
        /// Set once during initialization from company settings and never changed afterwards.
        /// </summary>
        private bool _serialNumberEnabled;

        public ItemReceiptListViewModel(ViewParams viewParams,
                                        OMS.Remote.Services.Orders.ItemReceipt.ItemReceiptService service,
                                        NavigationExplorer explorer,
                                        MessageDialog messageDialog,
                                        Messenger messenger,
                                        ColumnSelectorViewModel columnSelector,
                                        NavigationManager navigationManager,
                                        ITransactionNavigationHelper transactionNavigationHelper,
                                        CompanySettingsProvider companySettingsProvider,
                                        ItemReceiptQuickViewDetailedPanelViewModel itemReceiptQuickViewPanel,
                                        ProductionDoorStickerLabelService productionDoorStickerLabelService,
                                        ModulesSettingsStorage moduleSettingsStorage,
                                        SecurityManager securityManager,
                                        ISendNotificationManager sendNotificationManager,
                                        ItemReceiptPrintService itemReceiptPrintService,
                                        DialogHelper dialogHelper,
                                        ICheckAdminVerificationManager checkAdminVerificationManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            _explorer = explorer;
            _messageDialog = messageDialog;
            ColumnSelector = columnSelector;
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
            _moduleSettingsStorage = moduleSettingsStorage;
            _securityManager = securityManager;
            _sendNotificationManager = sendNotificationManager;
            _itemReceiptPrintService = itemReceiptPrintService;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;

            ItemReceiptQuickViewPanel = itemReceiptQuickViewPanel;
        }

        #region Commands

        public DelegateCommand ReturnCommand => GetCommand(() => ReturnCommand, Return);
        /// <summary>
        /// Passes force = false, so clicking a row's link opens the quick view only while the panel
        /// is hidden. It does not replace a panel that is already open.
        /// </summary>
        public DelegateCommand ShowItemReceiptQuickViewCommand => GetCommand<long?>(() => ShowItemReceiptQuickViewCommand, model => ShowItemReceiptQuickView(model, false));
        public DelegateCommand ShowPurchaseOrderQuickViewCommand => GetCommand<long?>(() => ShowPurchaseOrderQuickViewCommand, ShowPurchaseOrderQuickView);
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        /// <summary>
        /// Enabled only while at least one row is ticked, as decided by CanBulkPrint.
        /// </summary>
        public SimpleAsyncDelegateCommand BulkPrintCommand => GetAsyncCommand(() => BulkPrintCommand, BulkPrint, CanBulkPrint);
        public DelegateCommand OpenSerialNumbersCommand => GetCommand(() => OpenSerialNumbersCommand, OpenSerialNumbers);
        public SimpleAsyncDelegateCommand PrintLabelWithPriceCommand => GetAsyncCommand(() => PrintLabelWithPriceCommand, PrintLabelWithPrice, CanPrintLabel);
        public SimpleAsyncDelegateCommand PrintLabelWithoutPriceCommand => GetAsyncCommand(() => PrintLabelWithoutPriceCommand, PrintLabelWithoutPrice, CanPrintLabel);
        public SimpleAsyncDelegateCommand ExportItemReceiptsExcelReportCommand => GetAsyncCommand(() => ExportItemReceiptsExcelReportCommand, ExportItemReceiptsExcelReport);
        public SimpleAsyncDelegateCommand ExportItemReceiptsExcelReportWithItemsCommand => GetAsyncCommand(() => ExportItemReceiptsExcelReportWithItemsCommand, ExportItemReceiptsExcelReportWithItems);
        public SimpleAsyncDelegateCommand ExportItemBarcodesCommand => GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes);


        #endregion Commands

        #region Public Properties

        public bool SelectAll => _selectAll;
        /// <summary>
        /// The setter used through the interface stores the value and raises change notification
        /// for the public read-only SelectAll.
        /// </summary>
        bool ISelectableParentViewModel.SelectAll { get => _selectAll; set { _selectAll = value; RaisePropertyChanged(() => SelectAll); } }

        public void ChildSelectionChanged()
        {
            // All() returns true for an empty sequence, so an empty list reports SelectAll as
            // true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false, true);
        }

        public bool IsReceive => _isReceive;
        public bool SerialNumberEnabled => _serialNumberEnabled;

        public ItemReceiptTabListViewModel Parent
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemReceiptTabListViewModel>(value);
        }

        public ItemReceiptQuickViewDetailedPanelViewModel ItemReceiptQuickViewPanel { get; set; }
        public override string NoItemsMessage => OMS.Resources.Dictionary.l_itemReceiptsNotFound;

        #endregion  Public Properties
        #region Public Methods

        /// <summary>
        /// Routes the busy state to the parent tab's IsDataLoading flag. With no parent this does
        /// nothing.
        /// </summary>
        public override void Wait(bool state)
        {
            if (Parent != null)
            {
                Parent.IsDataLoading = state;
            }
        }

        /// <summary>
        /// Copies each criterion into the existing Filter instead of replacing the object, creating
        /// it first only if it is null. It then reloads with the base Search(true).
        /// </summary>
        public async Task Search(ItemReceiptFilter filter)
        {
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll, false, true);
            Filter ??= new ItemReceiptFilter();

            Filter.Number = filter.Number;
            Filter.ShipOrderNumber = filter.ShipOrderNumber;
            Filter.ReferenceNumber = filter.ReferenceNumber;
            Filter.ContainerNumber = filter.ContainerNumber;
            Filter.VendorId = filter.VendorId;
            Filter.Amount = filter.Amount;
            Filter.ReceiptReturnDateFrom = filter.ReceiptReturnDateFrom;
            Filter.ReceiptReturnDateTo = filter.ReceiptReturnDateTo;
            Filter.Type = filter.Type;
            Filter.ViewAll = filter.ViewAll;
            Filter.BrandIds = filter.BrandIds;
            Filter.CategoryIds = filter.CategoryIds;
            Filter.ItemClassIds = filter.ItemClassIds;
            Filter.DepartmentIds = filter.DepartmentIds;
            Filter.ColorIds = filter.ColorIds;
            Filter.SizeIds = filter.SizeIds;
            Filter.WarehouseId = filter.WarehouseId;
            Filter.PurchaseOrderId = filter.PurchaseOrderId;
            Filter.ItemId = filter.ItemId;
            Filter.VendorPONumber = filter.VendorPONumber;
            Filter.DeliveryDateFrom = filter.DeliveryDateFrom;
            Filter.DeliveryDateTo = filter.DeliveryDateTo;

            Filter.ShowOnlyOrdersWithNotChangedPrice = filter.ShowOnlyOrdersWithNotChangedPrice;

            // IsReceive follows the tab type and controls whether status criteria are kept below.
            _isReceive = filter.Type == ItemReceiptType.Receive;

            // Status filtering applies only to receipts. For a Return search any Statuses passed
            // in are replaced by an empty list, so returns are not narrowed by status.
            if (IsReceive)
                Filter.Statuses = filter.Statuses;
            else
                Filter.Statuses = new List<ItemReceiptStatus>();

            // Raised before searching so bindings that depend on IsReceive refresh for the new
            // type.
            RaisePropertiesChanged();
            await Search(true);
        }

        /// <summary>
        /// Builds the column list for the column picker. The MultiStore flag is read once here and
        /// captured, while the role, Parent and brand/category checks run whenever a visibility
        /// function is invoked.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var enabledModules = await _moduleSettingsStorage.GetEnabledModules();
            var enabledMultiStoreModule = enabledModules.Contains(ModuleType.MultiStore);

            var items = new List<ColumnSelectorItemViewModel>
            {
                CreateColumn("Number"),
                CreateColumn("Vendor"),
                CreateColumn("Reference #"),
                CreateColumn("Container #", () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ContainerEdit)),
                CreateColumn("Date"),
                CreateColumn("Delivery Date"),
                CreateColumn("Trucking Info"),
                CreateColumn("Store", () => enabledMultiStoreModule),
                CreateColumn("Status", () => Parent != null && Parent.SelectedTab == ItemReceiptTabType.Receive),
                CreateColumn("Total"),
                CreateColumn("Brand", ShowBrandColumn),
                CreateColumn("Category", ShowCategoryColumn),
                CreateColumn("Purchase Order #"),
                CreateColumn("Vendor PO #"),
                CreateColumn("Ship Order #", () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ProductionPickerShipOrderNumberIT)),
            };
            return await ColumnSelector.Init(items, "ItemReceiptEdit", true);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Initializes the quick view panel first, then loads serial-number settings and registers
        /// messenger handlers. It creates an empty Filter, hooks selection changes and finally
        /// builds the column picker.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await ItemReceiptQuickViewPanel.Initialize();
            AttachEvents();
            _isReceive = true;

            var companySettings = await _companySettingsProvider.Get();
            // Serial numbers count as enabled if either the all-items setting or the some-items
            // setting is on.
            _serialNumberEnabled = companySettings.EnableSerializedNumberForAllInventoryItems || companySettings.EnableSerializedNumberForSomeInventoryItems;

            // Each of these handlers ignores the id it receives and asks the parent tab to search
            // again.
            Messenger.Register<long?>(EventMessageTypes.AddedItemReceipt, AddedItemReceipt, this);
            Messenger.Register<long?>(EventMessageTypes.AddedItemCredit, AddedItemCredit, this);
            // Credit memos reuse the receipt handler, since both only trigger a refresh.
            Messenger.Register<long?>(EventMessageTypes.AddedCreditMemo, AddedItemReceipt, this);
            // The receipt editor's delete announces the deleted id.
            Messenger.Register<long>(EventMessageTypes.DeletedItemReceipt, id => AddedItemReceipt(id), this);
            // Transfer Orders' "create receipt" (selected orders) announces the receipt it created.
            Messenger.Register<OMS.Models.Shared.ItemReceipt.ItemReceiptDto>(EventMessageTypes.ItemReceiptCreated, receipt => AddedItemReceipt(receipt?.Id), this);

            CanLoad = true;

            Filter = new ItemReceiptFilter();
            SelectedModelChanged.Add(OnSelectedModelChanged);

            await InitColumnPicker();

            return true;
        }

        /// <summary>
        /// Unhooks the selection handler that InitializeInternal added, after the base teardown.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            SelectedModelChanged.Remove(OnSelectedModelChanged);
        }

        /// <summary>
        /// When bills are not auto-approved, the user is asked whether to create one. With
        /// auto-approve on, no prompt appears and createBill stays false.
        /// </summary>
        protected override async Task NewModel()
        {
            var companySettings = await _companySettingsProvider.Get();

            var createBill = false;
            if (!companySettings.AutoApproveBillAfterReceipt)
            {
                var result = _messageDialog.Show(OMS.Resources.Dictionary.m_createBillQuestion, MessageType.Question, MessageBoxButton.YesNo);
                createBill = result == MessageBoxResult.Yes;
            }

            var inputParameter = new ItemReceiptParamModel()
                                 {
                                     ItemReceiptNeedCreateBill = createBill
                                 };

            // Stored in the shared ViewParams before calling the base implementation, which
            // receives the same ViewParams.
            ViewParams["InputParameter"] = inputParameter;

            await base.NewModel();
        }

        protected override void ShowEditDialog()
        {
            base.ShowEditDialog();
            _explorer.ShowItemReceipt();
        }

        /// <summary>
        /// Lazy iterator: each row view model is resolved from the container only as the results
        /// are enumerated. It is linked back to this list so its selection reaches
        /// ChildSelectionChanged.
        /// </summary>
        protected override IEnumerable<ItemReceiptListItemViewModel> MapSearchResultToItems(IEnumerable<ItemReceiptListItemModel> items)
        {
            foreach (var item in items)
            {
                var viewModel = DependencyLocatorBase.Resolve<ItemReceiptListItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;
                yield return viewModel;
            }
        }

        #endregion Protected Methods

        #region Command handlers

        /// <summary>
        /// The id is not used. The whole parent search reruns without being awaited, via Forget.
        /// </summary>
        private void AddedItemReceipt(long? id)
        {
            Parent.Search().Forget();
        }

        /// <summary>
        /// A null id does nothing. With force = true an open panel switches to the new id, while
        /// force = false only opens a hidden panel.
        /// </summary>
        private void ShowItemReceiptQuickView(long? id, bool force)
        {
            if (id.HasValue && (force || !ItemReceiptQuickViewPanel.IsVisiblePanel))
            {
                ItemReceiptQuickViewPanel.Show(id.Value);
            }
        }

        /// <summary>
        /// Acts on the ticked rows. If none are ticked it falls back to the focused row, and if
        /// there is none it shows a message and stops.
        /// </summary>
        private void Return()
        {
            var selectedItems = Items.Where(x => x.Selected).ToList();
            if (!selectedItems.Any())
            {
                if (SelectedModel != null)
                {
                    selectedItems.Add(SelectedModel);
                }
                else
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.m_atleastOneItemReceiptMustBeSelected);
                    return;
                }
            }

            // Rows without a vendor are ignored in this check. For example, vendors 5, 5 and none
            // pass, while 5 and 7 are rejected with an error.
            var vendorIds = selectedItems.Where(x => x.VendorId != null).Select(x => x.VendorId.Value).ToList(); ;

            if (vendorIds.Any())
            {
                var firstVendorId = vendorIds.FirstOrDefault();

                if (vendorIds.Any(x => x != firstVendorId))
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.m_createReturnFromReceiptsVendorErrorMessage);
                    return;
                }
            }

            var list = selectedItems.Select(x => x.Id.Value).ToList();

            var inputParameter = new ItemReceiptParamModel
            {
                ItemReceiptIds = list,
                ItemReceiptType = ItemReceiptType.Return
            };

            // Clears Id and supplies a Return-type parameter carrying the chosen receipt ids
            // before opening the receipt dialog.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = inputParameter;
            _explorer.ShowItemReceiptDialog();
        }

        private void AddedItemCredit(long? id)
        {
            Parent.Search().Forget();
        }

        /// <summary>
        /// Shows the brand column only when a parent exists and uses brands.
        /// </summary>
        private bool ShowBrandColumn()
        {
            return Parent?.UseBrands ?? false; ;
        }

        /// <summary>
        /// Same rule for categories: false when there is no parent.
        /// </summary>
        private bool ShowCategoryColumn()
        {
            return Parent?.UseCategories ?? false;
        }

        #endregion Command handlers

        #region Event handlers

        /// <summary>
        /// Runs only while the quick view is open, forcing it to follow the newly selected row. A
        /// null selection passes a null id, which does nothing.
        /// </summary>
        private void OnSelectedModelChanged(object sender, EventArgs e)
        {
            if (ItemReceiptQuickViewPanel.IsVisiblePanel)
            {
                ShowItemReceiptQuickView(SelectedModel?.Id, true);
            }
        }

        #endregion Event handlers

        #region Helper Methods

        /// <summary>
        /// Resolves a fresh column view model for each key. The optional function decides the
        /// column's visibility.
        /// </summary>
        private static ColumnSelectorItemViewModel CreateColumn(string columnKey, Func<bool> showVisibilityFunc = null)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(columnKey, true, showVisibilityFunc, null);
            return column;
        }

        private void ShowPurchaseOrderQuickView(long? id)
        {
            if (id == null)
            {
                return;
            }

            // The null-conditional chain yields a bool?, so a missing user, role list or role all
            // end up as not permitted.
            var hasGeneralModulePermission = _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.GeneralModule);

            // Only an explicit true opens the purchase order quick view through the parent's open
            // PO list. Anything else sends an access-denied error notification.
            if (hasGeneralModulePermission == true)
            {
                Parent.OpenPOList.PurchaseOrderQuickViewPanel.Show(id.Value);
                return;
            }

            _sendNotificationManager.Error(OMS.Resources.Dictionary.m_AccessDenied);
        }

        /// <summary>
        /// Both purchase order business types open the purchase order quick view, which applies its
        /// permission check. Every other type is opened through the transaction navigation helper.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model == null || model?.Id == null)
                return;

            if (model.BusinessObjectType == BusinessObjectType.PurchaseOrder)
            {
                ShowPurchaseOrderQuickView(model.Id);
                return;
            }

            if (model.BusinessObjectType == BusinessObjectType.PurchaseOrder_v2)
            {
                ShowPurchaseOrderQuickView(model.Id);
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
        }

        /// <summary>
        /// Label printing is available when at least one row is ticked. Ticked rows without an Id
        /// are then skipped when the ids are collected.
        /// </summary>
        private bool CanPrintLabel()
        {
            return Items.Count(x => x.Selected) > 0;
        }

        /// <summary>
        /// Differs from PrintLabelWithoutPrice only in passing true as the last argument to the
        /// label service.
        /// </summary>
        private async Task PrintLabelWithPrice()
        {
            var itemReceiptIds = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();
            await _productionDoorStickerLabelService.PrintMarkerLabelByItemReceiptIds(itemReceiptIds, true);
        }

        private async Task PrintLabelWithoutPrice()
        {
            var itemReceiptIds = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();
            await _productionDoorStickerLabelService.PrintMarkerLabelByItemReceiptIds(itemReceiptIds, false);
        }

        /// <summary>
        /// The same condition as CanPrintLabel, written with Any.
        /// </summary>
        private bool CanBulkPrint()
        {
            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Whether the signed-in user holds the permission.
        /// </summary>
        private Task<bool> ValidateAccess(UserRoles role)
        {
            // Completes synchronously. A missing user or role list gives false.
            return Task.FromResult(_securityManager.CurrentUser?.Roles?.Contains(role) ?? false);
        }

        /// <summary>
        /// Configures the print service once before the loop: barcode printing on, network copies
        /// according to the user's permission, then Initialize. Ticked rows are then printed one at
        /// a time, in list order, each awaited before the next.
        /// </summary>
        private async Task<bool> BulkPrint()
        {
            var useNetworkCopiesRule = await ValidateAccess(SecurityConstants.UseNetworkCopiesRule);

            _itemReceiptPrintService.SetNeedPrintBarcode(true);
            await _itemReceiptPrintService.SetUseNetworkCopies(useNetworkCopiesRule);
            await _itemReceiptPrintService.Initialize();

            foreach (var item in Items.Where(x => x.Selected))
            {
                await _itemReceiptPrintService.Print(item.Id, item.Number, item.Type);
            }

            // Clears the printer provider after the loop. This is not reached if a Print call
            // throws.
            StaticDeviceSettings.PrinterProvider.ClearAll();

            return true;
        }

        private Task ExportItemReceiptsExcelReport()
        {
            return ExportItemReceiptsExcelReportInternal(false);
        }

        private Task ExportItemReceiptsExcelReportWithItems()
        {
            return ExportItemReceiptsExcelReportInternal(true);
        }

        /// <summary>
        /// Cancelling the save dialog ends the export without writing anything. The current Filter
        /// and the ids of ticked rows that have an Id go to the report service, and showItems is
        /// the only difference between the two export commands.
        /// </summary>
        private async Task ExportItemReceiptsExcelReportInternal(bool showItems)
        {

            var saveFileDialog = new SaveFileDialog() { Filter = "Excel files (*.xlsx)|*.xlsx", FileName = OMS.Resources.Dictionary.l_ItemReceipts };

            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            // The stream is disposed asynchronously when the method ends, after the report has
            // been written into it.
            await using var fileStream = (FileStream)await saveFileDialog.OpenFileAsync();

            await _itemReceiptPrintService.CreateItemReceiptExcelReport(fileStream, Filter, Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList(), showItems);
        }

        /// <summary>
        /// Follows the same dialog, cancel and selection rules as the receipt export, but writes
        /// the barcode workbook instead.
        /// </summary>
        private async Task ExportItemBarcodes()
        {
            var saveFileDialog = new SaveFileDialog() { Filter = "Excel files (*.xlsx)|*.xlsx", FileName = OMS.Resources.Dictionary.l_ItemReceipts };

            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            await using var fileStream = (FileStream)await saveFileDialog.OpenFileAsync();

            await _itemReceiptPrintService.CreateItemReceiptBarcodesExcel(fileStream, Filter, Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList());
        }

        /// <summary>
        /// Opens the serial number search dialog. It does not depend on which rows are selected.
        /// </summary>
        private void OpenSerialNumbers()
        {
            _explorer.ShowSearchSerialNumbersDialog();
        }

        #endregion Helper Methods
    }
}
