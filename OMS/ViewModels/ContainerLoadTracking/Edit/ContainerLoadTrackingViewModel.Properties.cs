/*
 * Partial view model for editing a container load tracking record. Most scalar properties read and
 * write straight through to Model. Totals, search text, selections and the item and expense
 * collections live in backing fields instead. Search setters refresh the matching ICollectionView
 * so its filter runs again. The Number setter starts an asynchronous uniqueness check whose result
 * feeds IsNumberUnique, which the ServerUniqueRule on Number reads. CanSave combines custom
 * selector errors, base validation and per-item validity. The Init methods build the column picker
 * and the custom dictionary and field selectors from Model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.ContainerLoadOrder.Params;
using OMS.Shared.Common.Models.Order;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.Item.DetailedPanels;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.ContainerLoadTracking.Edit
{
    public partial class ContainerLoadTrackingViewModel : EditWithCustomDataViewModel<OMS.Domain.Models.ContainerLoadTracking.ContainerLoadTrackingModel>, IOrderViewModel, IHandleEscOrder, Core.Base.Interfaces.Order.IAskAndQuickSaveViewModel<OMS.Domain.Models.ContainerLoadTracking.ContainerLoadTrackingModel>
    {
        public DelegateCommand ShowLandedCostInfoDetailedPanelCommand
        {
            get
            {
                // The command takes the clicked item view model as its parameter and hands it to
                // ShowLandedCostInfoDetailedPanel, so each grid row can open the panel for its own
                // line.
                return GetCommand<DelegateCommand, ContainerLoadTrackingItemViewModel>(() => ShowLandedCostInfoDetailedPanelCommand, ShowLandedCostInfoDetailedPanel);
            }
        }

        public DelegateCommand ShowLinkPurchaseOrderItemsToContainerLoadOrderCommand
        {
            get
            {
                // The panel input is seeded with the Warehouse current at click time. The
                // can-execute lambda keeps the command disabled until a warehouse is chosen,
                // because the link panel is given no other warehouse.
                return GetCommand(() => ShowLinkPurchaseOrderItemsToContainerLoadOrderCommand, () => LinkPurchaseOrderItemsToContainerLoadOrder.Show(new DetailedPanels.LinkPurchaseOrderItemsToContainerLoadOrderInputModel()
                {
                    Warehouse = Warehouse,
                }), () => Warehouse != null);
            }
        }

        public DelegateCommand OpenItemQuickViewCommand
        {
            get
            {
                // The parameter is a nullable id passed unchanged to OpenItemQuickView, so a row
                // with no item id still reaches that method with null.
                return GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);
            }
        }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        public string SearchQuery
        {
            get { return _searchQuery; }
            // This setter raises change notification first and then refreshes ItemsView, so the
            // item filter runs again against the new text. The null-conditional skips the refresh
            // while the view is not yet assigned.
            set
            {
                _searchQuery = value;
                RaisePropertyChanged(() => SearchQuery);
                ItemsView?.Refresh();
            }
        }

        public string SearchQueryExpenses
        {
            get { return _searchQueryExpenses; }
            // This setter works the same way for expenses: ExpensesView is refreshed so
            // FilterExpenses runs again with the new SearchQueryExpenses.
            set
            {
                _searchQueryExpenses = value;
                RaisePropertyChanged(() => SearchQueryExpenses);
                ExpensesView?.Refresh();
            }
        }

        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        public bool LinkItemDescriptionToVendor { get; set; }

        public bool AutomateLinkingItemDescriptionToVendor { get; set; }

        public bool UsePallets { get; set; }

        public long? ForwarderTypeId { get; set; }

        /// <summary>
        /// The totals are only stored and announced here. SetProperty raises change notification so
        /// the summary bindings update whenever another part of the class assigns them.
        /// </summary>
        public decimal? TotalShipmentQty
        {
            get { return _totalShipmentQty; }
            set { SetProperty(ref _totalShipmentQty, value); }
        }

        public decimal? TotalCBM
        {
            get { return _totalCBM; }
            set { SetProperty(ref _totalCBM, value); }
        }

        public decimal? TotalCartons
        {
            get { return _totalCartons; }
            set { SetProperty(ref _totalCartons, value); }
        }

        public decimal? TotalLandedCost
        {
            get { return _totalLandedCost; }
            set { SetProperty(ref _totalLandedCost, value); }
        }

        public decimal? TotalCOGS
        {
            get { return _totalCOGS; }
            set { SetProperty(ref _totalCOGS, value); }
        }

        public decimal? TotalExpenses
        {
            get { return _totalExpenses; }
            set { SetProperty(ref _totalExpenses, value); }
        }

        public bool UseCartons
        {
            get { return _useCartons; }
            set { SetProperty(ref _useCartons, value); }
        }

        public bool AutomaticallyRoundUpQty { get; set; }

        public ICollectionView ItemsView
        {
            get { return _itemsView; }
            set { SetProperty(ref _itemsView, value); }
        }

        public ICollectionView ExpensesView
        {
            get { return _expensesView; }
            set { SetProperty(ref _expensesView, value); }
        }

        public ObservableRangeCollection<ContainerLoadTrackingItemViewModel> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        public ObservableRangeCollection<ContainerLoadTrackingExpenseViewModel> Expenses
        {
            get { return _expenses; }
            set { SetProperty(ref _expenses, value); }
        }

        /// <summary>
        /// The count is computed on every read from one tag flag plus the flagged items and
        /// expenses. For example, a tag reason, two flagged items and no flagged expenses give 1 +
        /// 2 + 0 = 3. A null collection counts as 0. The property has no setter, so bindings see a
        /// new value only when change notification is raised for it by name.
        /// </summary>
        public int AttentionEntriesCount
        {
            get
            {
                return (TagAttention.HasAttentionNeededReason ? 1 : 0) +
                       (Items?.Count(x => x.HasAttentionNeeded) ?? 0) +
                       (Expenses?.Count(x => x.HasAttentionNeeded) ?? 0);
            }
        }

        public ContainerLoadTrackingExpenseViewModel SelectedExpense
        {
            get { return _selectedExpense; }
        }

        public bool SelectAll
        {
            get { return _selectAll; }
        }

        public bool SelectAllExpenses
        {
            get { return _selectAllExpenses; }
        }

        /// <summary>
        /// The ServerUniqueRule on Number names this property as its IsUniqueProperty, so the
        /// rule's outcome follows whatever value the asynchronous check last stored here.
        /// </summary>
        public bool IsNumberUnique
        {
            get { return _isNumberUnique; }
            set { SetProperty(ref _isNumberUnique, value); }
        }

        public ContainerLoadTrackingItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value); }
        }

        /// <summary>
        /// With Order 1 and 2, uniqueness is checked before the 20-character length limit.
        /// </summary>
        [ServerUniqueRule(Order = 1, IsUniqueProperty = "IsNumberUnique", ErrorMessage = "Number is not unique.")]
        [StringLengthRule(20, Order = 2)]
        public string Number
        {
            get { return Model.Number; }
            // The value goes into Model.Number through SetProperty, and then ValidateNumberUnique
            // starts without being awaited. Its result, and so the uniqueness error, can arrive
            // after later keystrokes.
            set
            {
                SetProperty(() => Number, () => Model.Number, Model, value);
                ValidateNumberUnique().Forget();
            }
        }

        public DateTime? EstimateDepartureDate
        {
            get { return Model.EstimateDepartureDate; }
        }

        /// <summary>
        /// Two action rules check the same value. The delivery date is tested against both the
        /// estimated arrive date and the departed date, and each failure has its own message.
        /// </summary>
        [ActionRule(Action = nameof(ValidateDeliveryDate), ErrorMessage = "Sched. Delivery Date must be equal or greater than Est. Arrive Date")]
        [ActionRule(Action = nameof(ValidateDeliveryDateByDepartedDate), ErrorMessage = "Sched. Delivery Date must be equal or greater than Departed Date")]
        public DateTime? ScheduledDeliveryDate
        {
            get { return Model.ScheduledDeliveryDate; }
            set { SetProperty(() => ScheduledDeliveryDate, () => Model.ScheduledDeliveryDate, Model, value); }
        }

        /// <summary>
        /// Shown to users as "Est. Arrive Date". It must not precede the departed date, and
        /// ScheduledDeliveryDate is validated against it.
        /// </summary>
        [ActionRule(Action = nameof(ValidateArrivedDate), ErrorMessage = "Est. Arrive Date must be equal or greater than Departed Date")]
        public DateTime? VesselArriveDate
        {
            get { return Model.VesselArriveDate; }
            set { SetProperty(() => VesselArriveDate, () => Model.VesselArriveDate, Model, value); }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get { return _vendors; }
            set { SetProperty(ref _vendors, value); }
        }

        public bool CanUpdateDates
        {
            get { return _canUpdateDates; }
        }

        public VendorListDto SelectedVendor
        {
            get { return Model.Vendor; }
        }

        public VendorListDto SelectedShipper
        {
            get { return Model.Shipper; }
        }

        public ObservableRangeCollection<NameDescriptionDto> ShipmentContainers
        {
            get { return _shipmentContainers; }
            set { SetProperty(ref _shipmentContainers, value); }
        }

        public NameDescriptionDto ShipmentContainer
        {
            get { return Model.ShipmentContainer; }
        }

        public ObservableRangeCollection<OMS.Models.Shared.Dictionaries.Shipment.ShipmentPortDto> ShipmentImportPorts
        {
            get { return _shipmentImportPorts; }
            set { SetProperty(ref _shipmentImportPorts, value); }
        }

        public OMS.Models.Shared.Dictionaries.Shipment.ShipmentPortDto ShipmentImportPort
        {
            get { return Model.ShipmentImportPort; }
        }

        public ObservableRangeCollection<OMS.Models.Shared.Dictionaries.Shipment.ShipmentPortDto> ShipmentExportPorts
        {
            get { return _shipmentExportPorts; }
            set { SetProperty(ref _shipmentExportPorts, value); }
        }

        public OMS.Models.Shared.Dictionaries.Shipment.ShipmentPortDto ShipmentExportPort
        {
            get { return Model.ShipmentExportPort; }
        }

        public string Booking
        {
            get { return Model.Booking; }
        }

        public string ContainerNumber
        {
            get { return Model.ContainerNumber; }
        }

        public string VesselNumber
        {
            get { return Model.VesselNumber; }
        }

        public ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto> Warehouses
        {
            get { return _warehouses; }
            set { SetProperty(ref _warehouses, value); }
        }

        /// <summary>
        /// This is the only required field in this file, with Order 0. It also gates
        /// ShowLinkPurchaseOrderItemsToContainerLoadOrderCommand.
        /// </summary>
        [RequiredRule(Order = 0)]
        public Models.Shared.Warehouse.WarehouseDto Warehouse
        {
            get { return Model.Warehouse; }
            set { SetProperty(() => Warehouse, () => Model.Warehouse, Model, value); }
        }

        /// <summary>
        /// Unlike the SetProperty-based setters, Notes, Total and VesselData assign Model directly
        /// and always raise change notification, even when the value is unchanged.
        /// </summary>
        public ObservableCollection<Domain.Models.Note.OrderNoteModel> Notes
        {
            get { return Model.Notes; }
            set { Model.Notes = value; RaisePropertyChanged(() => Notes); }
        }

        public decimal? Total
        {
            get { return Model.Total; }
            set { Model.Total = value; RaisePropertyChanged(() => Total); }
        }

        public ContainerLoadOrderStatus Status
        {
            get { return Model.Status; }
        }

        public ContainerLoadOrderSubStatus SubStatus
        {
            get { return Model.SubStatus; }
        }

        public bool HasDepartedError
        {
            get { return _hasDepartedError; }
            set { SetProperty(ref _hasDepartedError, value); }
        }

        public bool HasArrivedError
        {
            get { return _hasArrivedError; }
        }

        public bool IsView
        {
            get { return _isView; }
        }

        public OMS.ViewModels.TransactionPanel.TransactionPanelViewModel TransactionPanel
        {
            get { return _transactionPanel; }
            set { SetProperty(ref _transactionPanel, value); }
        }

        public bool IsAllowUpdate
        {
            get { return _isAllowUpdate; }
            set { SetProperty(ref _isAllowUpdate, value); }
        }

        /// <summary>
        /// This setter raises no change notification, so it acts as a plain flag read by code
        /// rather than by bindings.
        /// </summary>
        public bool PreventSetTotalUnitQtyBulk
        {
            get { return _preventSetTotalUnitQtyBulk; }
            set { _preventSetTotalUnitQtyBulk = value; }
        }

        /// <summary>
        /// The CustomDictionaries and CustomFields setters raise no notification.
        /// InitCustomDictionaries and InitCustomFields raise it explicitly after replacing the
        /// collection.
        /// </summary>
        public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries
        {
            get { return _customDictionaries; }
            set { _customDictionaries = value; }
        }

        public ObservableCollection<ICustomFieldOrderSelectorViewModel> CustomFields
        {
            get { return _customFields; }
            set { _customFields = value; }
        }

        public OrderEditTabMenu SelectedTabMenu
        {
            get { return _selectedTabMenu; }
        }

        public VesselDataModel VesselData
        {
            get { return Model.VesselData; }
            set { Model.VesselData = value; RaisePropertyChanged(() => VesselData); }
        }

        /// <summary>
        /// This holds the number of non-placeholder items as set by UpdateCounts. Its setter always
        /// notifies.
        /// </summary>
        public long ItemsCount
        {
            get { return _itemsCount; }
            set { _itemsCount = value; RaisePropertyChanged(() => ItemsCount); }
        }

        public long ExpensesCount
        {
            get { return _expensesCount; }
            set { _expensesCount = value; RaisePropertyChanged(() => ExpensesCount); }
        }

        public bool ItemsRadioButtonIsChecked
        {
            get { return _itemsRadioButtonIsChecked; }
            set { SetProperty(ref _itemsRadioButtonIsChecked, value); }
        }

        public bool ExpensesRadioButtonIsChecked
        {
            get { return _expensesRadioButtonIsChecked; }
            set { SetProperty(ref _expensesRadioButtonIsChecked, value); }
        }

        public bool SltAutoFillShipQty { get; set; }


        public LandedCostInfoDetailedPanelViewModel LandedCostInfoDetailedPanelViewModel { get; private set; }

        public LinkPurchaseOrderItemsToContainerLoadOrderDetailedViewModel LinkPurchaseOrderItemsToContainerLoadOrder { get; private set; }

        public ColumnSelectorViewModel ColumnSelector
        {
            get { return _columnSelector; }
        }

        /// <summary>
        /// This renumbers the visible lines through the shared helper. Cast needs every element of
        /// Items to implement IOrderItemRowNumber, otherwise it throws. The helper receives a
        /// snapshot list, not the live collection.
        /// </summary>
        public void UpdateRowNumbers()
        {
            // Before Items is assigned there is nothing to number, so the method returns without
            // touching the helper.
            if (Items == null)
            {
                return;
            }

            _updateOrderItemRowNumberHelper.Recalculate(Items.Cast<IOrderItemRowNumber>().ToList());
        }

        /// <summary>
        /// Placeholder rows are left out of both counts: five items with one empty row give
        /// ItemsCount 4. Unlike UpdateRowNumbers there is no null guard, so Items and Expenses must
        /// both be assigned before this runs.
        /// </summary>
        public void UpdateCounts()
        {
            ItemsCount = Items.Count(x => !x.IsEmptyItem);
            ExpensesCount = Expenses.Count(x => !x.IsEmptyItem);
        }

        /// <summary>
        /// This creates a blank placeholder expense row bound to this view model. With needAdd
        /// false the row is returned without being added, so callers can batch several rows into
        /// one AddRange.
        /// </summary>
        public ContainerLoadTrackingExpenseViewModel AddNewEmptyExpense(bool needAdd = true)
        {
            var item = DependencyContainer.Resolve<ContainerLoadTrackingExpenseViewModel>();
            item.ParentViewModel = this;
            item.IsEmptyItem = true;
            // Watch out, it's async
            
            item.Initialize().Forget();
            if (needAdd)
            {
                Expenses.Add(item);
            }
            return item;
        }

        /// <summary>
        /// New placeholders are added only when no empty expense row remains, so the grid always
        /// offers blank rows without stacking duplicates.
        /// </summary>
        public void CheckAddNewEmptyExpense()
        {
            if (Expenses.Count(x => x.IsEmptyItem) == 0)
            {
                var items = new List<ContainerLoadTrackingExpenseViewModel>();

                // EmptyItemsCount rows are created unattached and then added in one AddRange,
                // instead of raising one collection change per row.
                for (int i = 0; i < EmptyItemsCount; i++)
                {
                    items.Add(AddNewEmptyExpense(false));
                }
                Expenses.AddRange(items);

                // The refresh runs the filter again so the new placeholders show even while a
                // search text is active.
                ExpensesView.Refresh();
            }
        }

        /// <summary>
        /// Checks whether ExpensesView filter by SearchQueryExpenses is true
        /// </summary>
        /// <param name="obj">Is Container Load Tracking expense</param>
        public bool FilterExpenses(object obj)
        {
            // An empty query accepts every object.
            if (string.IsNullOrEmpty(SearchQueryExpenses))
            {
                return true;
            }
            var vm = obj as ContainerLoadTrackingExpenseViewModel;
            if (vm != null)
            {
                // Placeholder rows and rows without an account always pass, so blank entry rows
                // stay visible while filtering.
                if (vm.IsEmptyItem)
                {
                    return true;
                }
                if (vm.ChartOfAccount == null)
                {
                    return true;
                }
                // The match is a case-insensitive substring test on the account name: the query
                // "frei" matches "Freight". Objects that are not expense view models fall through
                // to false.
                if (vm.ChartOfAccount.Name.ToUpperInvariant().Contains(SearchQueryExpenses.ToUpperInvariant()))
                {
                    return true;
                }
            }
            return false;
        }

        protected override void InitViewParamsInternal()
        {
            // An Id takes precedence. InputParameter is read only when no Id was passed, and when
            // neither is present both stay unset.
            if (ViewParams.HasValue<long?>("Id"))
            {
                Id = ViewParams.Get<long?>("Id");
            }
            else if (ViewParams.HasValue<InitContainerLoadTrackingParamModel>("InputParameter"))
            {
                _inputParameter = ViewParams.Get<InitContainerLoadTrackingParamModel>("InputParameter");
            }
        }

        protected override bool CanSave(BaseChildControl window)
        {

            // Without an item collection, saving is refused before any other check runs.
            if (Items == null)
            {
                return false;
            }

            // Any validation error in a custom dictionary or custom field selector blocks saving
            // before base validation runs.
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

            // Base validation runs even when some item is invalid, so its side effects happen on
            // every call that gets this far.
            var baseValidate = base.CanSave(window);
            
            // Only non-placeholder items are validated. Because of the && in the aggregate,
            // IsValid stops being called after the first invalid item. An empty list yields true.
            var items = Items.Where(x => !x.IsEmptyItem).ToList().Aggregate(true, (current, orderItem) => current && orderItem.IsValid());

            return baseValidate && items;
        }

        /// <summary>
        /// This builds the grid's column definitions in display order and hands them to
        /// ColumnSelector under the "Shipment Load Tracking Edit" key. Each entry is a freshly
        /// resolved selector item.
        /// </summary>
        protected async Task<bool> InitColumnPicker()
        {
            var columnSelectorItems = new List<ColumnSelectorItemViewModel>();

            var item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Line #", true);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("PO #", true);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Vendors", true);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The lambda is passed to Map, not evaluated here, so the user's quick-view role is
            // read whenever the selector calls it.
            item.Map("Item Quick View", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.OMS_PRODUCT_ITEM_QUICK_VIEW));
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("MP#", true);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Description", true);
            columnSelectorItems.Add(item);


            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("PO Qty", true);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Remaining Qty", true);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The pack-level columns pass ShowUnitPerCaseColumn and similar values for visibility.
            // They also pass a lambda that reads the column caption from the form builder item
            // settings, so a renamed field changes the header.
            item.Map("Qty Per Carton", true, ShowUnitPerCaseColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Num. of Cartons", true, ShowNumOfCasesColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Case Per Pallet", true, ShowCasePerPalletColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.CasePerPallet.DisplayName);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Num. of Pallets", true, ShowNumOfPalletsColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfPallets.DisplayName);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("CBM", true);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Bill #", true);
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // COGS and Total/Item depend on the financial-information role, while Landed Cost
            // depends on the landed cost panel role.
            item.Map("COGS", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.OMS_CONTAINER_TRACKING_SHOW_FINANCIAL_INFORMATION));
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Landed Cost", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.OMS_ITEM_LANDED_COST_PANEL));
            columnSelectorItems.Add(item);

            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total/Item", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.OMS_CONTAINER_TRACKING_SHOW_FINANCIAL_INFORMATION));
            columnSelectorItems.Add(item);


            return await ColumnSelector.Init(columnSelectorItems, "Shipment Load Tracking Edit", true);
        }

        /// <summary>
        /// This creates one selector per model dictionary, in model order. Each Initialize is
        /// awaited before the next starts. An empty model list yields an empty collection.
        /// </summary>
        public async Task InitCustomDictionaries()
        {
            var items = new List<CustomDictionaryOrderSelectorViewModelViewModel>();

            for (var index = 0; index < Model.CustomDictionaries.Count; index++)
            {
                var dict = Model.CustomDictionaries[index];
                var vm = DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();
                vm.Model = dict;
                vm.ParentViewModel = this;
                await vm.Initialize();
                items.Add(vm);
            }
            // The collection is replaced as a whole and change notification is raised by hand,
            // because the property setter does not raise it.
            CustomDictionaries = new ObservableCollection<ICustomDictionaryOrderSelectorViewModel>(items);
            RaisePropertyChanged(() => CustomDictionaries);
        }

        /// <summary>
        /// This mirrors InitCustomDictionaries for custom fields: selectors are created and
        /// initialized one at a time in model order.
        /// </summary>
        public async Task InitCustomFields()
        {
            var items = new List<CustomFieldOrderSelectorViewModelViewModel>();

            for (var index = 0; index < Model.CustomFields.Count; index++)
            {
                var field = Model.CustomFields[index];
                var vm = DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                vm.Model = field;
                vm.ParentViewModel = this;
                await vm.Initialize();
                items.Add(vm);
            }
            // After all selectors are initialized, the Id and Value of each model field is
            // captured in a separate list of new NameDto objects, which keeps the values as they
            // stand at this point.
            _customFieldsCopy = Model.CustomFields.Select(x => new NameDto(x.Id, x.Value)).ToList();

            // As with dictionaries, the collection is replaced and change notification is raised
            // explicitly, because the setter is silent.
            CustomFields = new ObservableCollection<ICustomFieldOrderSelectorViewModel>(items);
            RaisePropertyChanged(() => CustomFields);
        }
    }
}
