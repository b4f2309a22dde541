/*
 * Backs the ship order editor with close and print guards, change tracking, contact-card and
 * checklist lookups, ship-to address refresh, viewer tracking, location tags, and packing and
 * label commands and totals. Closing runs CloseMdi, then CloseOrder, then
 * CheckChangedAndQuickSave, which may call CanSavePendingChanges and SaveInternal before the
 * window is torn down. The shared Changed flag is raised by the SetProperty override and cleared
 * only after a quick save completes. The paged searches use one pattern: Skip 0 replaces the bound
 * collection, later pages append to it, and the result says whether the page returned any rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Linq.Expressions;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Printing;
using MireDex.Client.Commands;
using NLog;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.Tax;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using NLog.LayoutRenderers;
using OMS.Domain.Models.Filter;
using OMS.ViewModels.Core.Helpers;
using OMS.View.Core.Helpers;
using OMS.Reports;
using OMS.ViewModels.Core.AttachFiles;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Print;
using OMS.Remote.Services.User;
using DevExpress.XtraPrinting;
using OMS.Models.Measurements;
using OMS.Models.Schedule;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public partial class ShipOrderViewModel :
        EditWithCustomDataViewModel<ShipOrderModel>,
        IOrderViewModel,
        IBaseOrderViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<ShipOrderModel>
    {
        #region Logic methods

        /// <summary>
        /// Maps each saved line's id to a one-element list holding that same id. Lines without an
        /// id are left out, and a null ShipOrderItems counts as no lines. For example, lines with
        /// ids 5 and 9 plus one unsaved line give {5: [5], 9: [9]}. ToDictionary throws if two
        /// lines share an id.
        /// </summary>
        private Task<IDictionary<long, IList<string>>> SerialNumbersSource()
        {
            var itemAndUoms = (ShipOrderItems ?? new ObservableRangeCollection<ShipOrderItemViewModel>())
                .Where(i => i.Model.Id.HasValue)
                .ToDictionary<ShipOrderItemViewModel, long, IList<long>>(
                    i => i.Model.Id.Value,
                    i => new List<long> { i.Model.Id.Value });
            return _shipOrderItemService.LoadSerialNumbers(itemAndUoms);
        }

        private async Task<bool> SearchChecklists(SearchFilterModel filter)
        {
            IList<OrderChecklistDto> searchedChecklists = await _orderChecklistService.Search(filter.GetNameFilter(), BusinessObjectType.SaleOrder);

            // A Skip of 0 means a new search, so earlier results are replaced rather than kept.
            if (filter.Skip == 0)
            {
                Checklists = new ObservableRangeCollection<OrderChecklistDto>(searchedChecklists);
            }
            else
            {
                // Later pages extend the list that the first page created.
                Checklists.AddRange(searchedChecklists);
            }

            // True when this page returned rows, which tells the caller another page may exist.
            return searchedChecklists.Any();
        }

        /// <summary>
        /// If CloseOrder declines (the user cancels, the save is refused, or the close is blocked),
        /// the window stays open and nothing is destroyed. CloseOrder itself asks NavigationManager
        /// to close the window before DestroyInternal and the base closing logic run.
        /// </summary>
        protected override async Task<bool> CloseMdi(IBaseChildControl window)
        {
            if (!await CloseOrder(window, false))
            {
                return false;
            }

            DestroyInternal();
            base.OnWindowClosing();
            return true;
        }

        /// <summary>
        /// Escape first dismisses an open attachments panel. It returns true when the key was
        /// consumed this way, so the caller stops there.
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
        
        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
        {
            // An order in PendingClosed status skips every check and closes straight away without
            // asking to save.
            if (Model.ShipOrderStatus != ShipOrderStatus.PendingClosed)
            {
                // When every line is empty, the window closes with no prompt. All is also true for
                // an existing but empty collection. A null collection falls through to the checks
                // below.
                if (ShipOrderItems != null && ShipOrderItems.All(x => x.IsEmptyItem))
                {
                    NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
                    return true;
                }

                // With handleEscape set and the attachments panel open, the panel is hidden and
                // the window stays open.
                if (handleEscape && EscapeHandle())
                {
                    return false;
                }

                // A false result means the user cancelled or the order could not be saved, so the
                // window is kept.
                if (!await CheckChangedAndQuickSave())
                {
                    return false;
                }
            }

            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
            return true;
        }
        #endregion

        #region ------------IOrderViewModel--------------

        /// <summary>
        /// Routes through the base setter, then sets Changed whatever the base returns, so the
        /// close and print prompts know there are edits. Nothing is marked while
        /// SuppressPropertyChange does not compare equal to false, for example during bulk loading.
        /// </summary>
        protected override bool SetProperty(
            Expression<Func<object>> firstExpression,
            Expression<Func<object>> secondExpression,
            object obj,
            object value, 
            bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
        {
            var result =
                base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (SuppressPropertyChange == false)
            {
                Changed = true;
            }

            return result;
        }
            
        /// <summary>
        /// The dirty flag read by CheckChangedAndQuickSave. In this code it is reset only after a
        /// successful quick save.
        /// </summary>
        public bool Changed { get; set; }

        /// <summary>
        /// Reads and writes the same flag as Changed and raises no change notification.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return Changed;
            }
            set
            {
                Changed = value;
            }
        }

        #region ------------Methods--------------

        public void SetSearchItem(SellingItemModel model)
        {
        }

        public object FindFirstEmptyOrderItem()
        {
            // Returns null when there are no lines or when none is empty.
            return ShipOrderItems?.FirstOrDefault(x => x.IsEmptyItem);
        }

        public SearchFilterModel Search { get; } = new();

        /// <summary>
        /// CollectionViewSource hands back the same default view for the same collection, so
        /// sorting and current item are shared with other bindings to ShipOrderItems. It is null
        /// while there are no lines.
        /// </summary>
        public System.ComponentModel.ICollectionView ItemsView => ShipOrderItems == null ? null : System.Windows.Data.CollectionViewSource.GetDefaultView(ShipOrderItems);

        /// <summary>
        /// Ship order lines come from the picked orders, so no blank line is inserted; the first
        /// blank line is handed back.
        /// </summary>
        public Task<object> InsertItemAfter(object item)
        {
            return Task.FromResult(FindFirstEmptyOrderItem());
        }

        public Task SetItemLookUpValue(long id, string name, OMS.Shared.Common.Enums.Item.ItemSearchType searchType)
        {
            Search.Search = name;
            SetSearchItem(new SellingItemModel { Id = id, Name = name });
            return Task.CompletedTask;
        }

        public async Task<bool> CheckIsPrintedAndChanges()
        {
            // The save prompt before printing or emailing appears only while the order has never
            // been emailed or printed. After either has happened, it returns true without asking,
            // even with unsaved edits.
            if (!base.Model.EmailSent && !base.Model.DatePrinted.HasValue)
            {
                var result = await CheckChangedAndQuickSave(isPrintingOrEmailing: true);
                return result;
            }

            return true;
        }

        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                // The default text depends on whether the caller is printing or emailing or is
                // closing.
                message = isPrintingOrEmailing
                    ? Resources.Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing
                    : Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing;
            }

            // With no tracked edits it returns true and shows no dialog.
            if (!Changed)
            {
                return true;
            }

            // Cancel returns false so the caller aborts. No returns true without saving, and
            // Changed stays set. Yes, or any other result, goes on to save.
            var result = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);

            switch (result)
            {
                case MessageBoxResult.Cancel:
                    return false;
                case MessageBoxResult.No:
                    return true;
            }


            // When validation fails, a message has already been shown, and false stops the close
            // or print.
            if (!CanSavePendingChanges())
            {
                return false;
            }

            // Changed is cleared only after SaveInternal completes. If it throws, the exception
            // reaches the caller and the flag stays set.
            await SaveInternal(null);
            Changed = false;
            
            return true;
        }

        private bool CanSavePendingChanges()
        {
            // A null collection, an empty one, or one holding only blank lines is refused with the
            // need-one-item warning before model validation runs.
            if (ShipOrderItems?.All(x => x.IsEmptyItem) ?? true)
            {
                _messageDialog.Show(Resources.Dictionary.m_atleastOneItemMustBeAddedErrorMessage, MessageType.Warning);
                return false;
            }

            // Passes null to CanSave, the same argument SaveInternal receives above.
            if (!CanSave(null))
            {
                _messageDialog.Show(Resources.Dictionary.m_InvalidModel);
                return false;
            }

            return true;
        }
        #endregion ------------Methods--------------
        #endregion ------------IOrderItemViewModel--------------

        #region Custom Data
        public void OnCustomOrderDataValueChanged()
        {
        }

        private async Task<bool> AddNewCustomerContactCardForPhone(string name)
        {
            // Loading with a default filter fills ContactCardModels. If the order has no customer,
            // the search returns early, so an empty list is created for the Insert below.
            if (ContactCardModels == null)
            {
                await SearchCustomerContactCards(new SearchFilterModel());
                ContactCardModels ??= new ObservableRangeCollection<CustomerContactCardShortModel>();
            }

            // The new card carries only the typed name and no id. It is put first in the list and
            // selected as the order's phone contact, and the phone selector is shown again so the
            // user sees it.
            CustomerContactCardShortModel newLocation = new CustomerContactCardShortModel()
            {
                ContactName = name
            };

            ContactCardModels.Insert(0, newLocation);
            base.Model.PhoneContactCard = newLocation;
            ShowPhoneSelector = true;

            return true;
        }

        private async Task<bool> SearchCustomerContactCards(SearchFilterModel filter)
        {
            // With no customer on the order, it returns true and leaves ContactCardModels
            // untouched, possibly null.
            if (base.Model.Customer?.Id == null)
            {
                return true;
            }

            // Asks only for the customer's phone contact cards flagged for sale orders whose name
            // matches the typed search text.
            var newContactCardModels = await _customerService.SearchShortContactCards(
                new CustomerContactCardFilter
                {
                    Phone = true,
                    SaleOrder = true,
                    CustomerId = base.Model.Customer.Id.Value,
                    Name = filter.Search
                });

            if (filter.Skip == 0)
            {
                ContactCardModels = new ObservableRangeCollection<CustomerContactCardShortModel>(newContactCardModels);
            }
            else
            {
                // Later pages append to the list built by the first page.
                ContactCardModels.AddRange(newContactCardModels);
            }

            return newContactCardModels.Any();
        }
        #endregion

        #region Shipping Address
        private async Task UpdateShippingAddressAsync(OrderAddressDto value, bool updateCustomerAddress = false)
        {
            // Because && binds tighter than ||, this reads as: value is null, or (value has no id
            // and a customer is set). In either case the customer's default address is reloaded.
            // An address without an id on an order with no customer is applied as given.
            if (value == null || !value.Id.HasValue && Model.Customer != null)
            {
                await UpdateShippingAddressToDefault(updateCustomerAddress);
            }
            else
            {
                Model.UpdateShippingAddress(value);
            }

            // After the address is applied, the ship-to edit flag is cleared. The customer address
            // id, the printed address text and the amount due are then refreshed in that order.
            ShipToAddressChanged = false;
            Model.UpdateCustomerShippingAddressId();
            UpdateShippingAndBillingAddressCustomerSalesTax();
            await UpdateDueDateByPaymentTerm();
        }

        /// <summary>
        /// A ship order carries no sales tax of its own (its lines are taxed on the sale order it
        /// ships); what its ship-to and bill-to addresses drive here is their printed text on the
        /// order, refreshed from the order's addresses the way the init manager first fills it.
        /// </summary>
        private void UpdateShippingAndBillingAddressCustomerSalesTax()
        {
            ShippingAddress = AddressHelper.FormatOrderAddressEx(
                OrderShippingAddress,
                HideCustomerNameOnShipToAddress,
                false, false, false, false);

            // Without a billing address, the formatted billing text is cleared to null rather than
            // left stale.
            FormattedBillingAddress = Model.OrderBillingAddress == null
                ? null
                : AddressHelper.FormatOrderAddress(Model.OrderBillingAddress);
        }

        /// <summary>
        /// A ship order has no due date of its own: what it carries of its payment terms is the
        /// amount due of the sale order it ships, reloaded here from that order's balance (without a
        /// sale order the order's own values stay).
        /// </summary>
        private async Task UpdateDueDateByPaymentTerm()
        {
            if (!Model.SaleOrderId.HasValue)
            {
                return;
            }

            // Reads the linked sale order's balance, so the shown amount due follows that order
            // rather than this one.
            var saleOrderBalance = await _saleOrderService.LoadBalance(Model.SaleOrderId);
            Model.AmountDue = saleOrderBalance;
            // The custom format adds group separators and two decimals, so 1234.5 becomes
            // "$1,234.50". The separators follow the current culture.
            Model.AmountDueString = saleOrderBalance.ToString("$#,##0.00");
        }


        #endregion

        #region IBaseOrderViewModel

        public IList<string> ViewingUserNames
        {
            get { return _viewingUserNames; }
            // The setter is private but raises PropertyChanged. The explicit IOrderViewModel
            // implementation below lets interface callers assign through it.
            private set { _viewingUserNames = value; RaisePropertyChanged(() => ViewingUserNames); }
        }
        IList<string> IOrderViewModel.ViewingUserNames { get => ViewingUserNames; set => ViewingUserNames = value; }

        public BusinessObjectType BusinessObjectType
        {
            // Fixed to ShipOrder. This value keys the viewer activity calls below.
            get { return BusinessObjectType.ShipOrder; }
        }

        public AttachFilesListViewModel AttachFilesList { get; set; }

        public bool HideAttachments
        {
            get
            {
                // Attachments stay hidden until the order has been saved and has an Id.
                return !base.Id.HasValue;
            }
        }

        /// <summary>
        /// SendOpen records the current user as viewing order id, and SendClose removes that
        /// record. Both return true once the service call finishes.
        /// </summary>
        public AsyncDelegateCommand<long> SendOpenCommand => GetAsyncCommand(() => SendOpenCommand, SendOpen);

        public AsyncDelegateCommand<long> SendCloseCommand => GetAsyncCommand(() => SendCloseCommand, SendClose);

        /// <summary>
        /// Replaces ViewingUserNames with the names the activity service reports for the order id
        /// passed as the command parameter.
        /// </summary>
        public DelegateCommand LoadViewingUsersCommand =>
                    GetCommand(() => LoadViewingUsersCommand, async (long id) => ViewingUserNames = await _userOrderActivityService.GetUsersViewingOrder(BusinessObjectType, id));

        public DelegateCommand AttachFilesCommand =>
                GetCommand(() => AttachFilesCommand, AttachFiles);

        public DelegateCommand GoToItemsTabCommand =>
                GetCommand(() => GoToItemsTabCommand, () =>
                {
                    SelectedTabMenu = ShipOrderEditTabMenu.OrderItems;
                });

        private void AttachFiles()
        {
            AttachFilesList.Show();
        }

        public ShipOrderEditTabMenu SelectedTabMenu
        {
            get => _selectedTabMenu;
            private set => _selectedTabMenu = value;
        }

        protected virtual async Task<bool> SendOpen(long id)
        {
            await _userOrderActivityService.SaveUserOrderActivity(BusinessObjectType, id);

            return true;
        }

        protected virtual async Task<bool> SendClose(long id)
        {
            await _userOrderActivityService.DeleteUserOrderActivity(BusinessObjectType, id);

            return true;
        }
        #endregion

        #region Location tags

        public AsyncDelegateCommand<LocationTagRowViewModel> OpenLocationTagCommand => GetAsyncCommand(() => OpenLocationTagCommand, OpenLocationTag);
        public SimpleAsyncDelegateCommand AddLocationTagZoneCommand => GetAsyncCommand(() => AddLocationTagZoneCommand, AddLocationTagZone);
        /// <summary>
        /// The row argument is ignored; history always opens for this order's Id.
        /// </summary>
        public AsyncDelegateCommand<LocationTagRowViewModel> OpenLocationTagHistoryCommand => GetAsyncCommand(() => OpenLocationTagHistoryCommand, _ => _locationTagsController.OpenHistory(Id, BusinessObjectType.ShipOrder));

        /// <summary>
        /// Wires the three commands onto the LocationTags view model, then loads the tags stored
        /// for this order's Id under the ShipOrder type.
        /// </summary>
        private async Task InitLocationTags()
        {
            LocationTags.OpenRowCommand = OpenLocationTagCommand;
            LocationTags.AddNewZoneCommand = AddLocationTagZoneCommand;
            LocationTags.OpenHistoryCommand = OpenLocationTagHistoryCommand;
            await _locationTagsController.Load(LocationTags, Id, BusinessObjectType.ShipOrder);
        }

        private Task<bool> OpenLocationTag(LocationTagRowViewModel row)
        {
            // When the command runs without a row, row?.Id is null, which is the same value
            // AddLocationTagZone passes explicitly.
            return _locationTagsController.OpenManageTag(
                LocationTags,
                row?.Id,
                LinkedShipOrderIds(),
                Model?.Number,
                BusinessObjectType.ShipOrder);
        }

        private Task AddLocationTagZone()
        {
            return _locationTagsController.OpenManageTag(
                LocationTags,
                default(Guid?),
                LinkedShipOrderIds(),
                Model?.Number,
                BusinessObjectType.ShipOrder);
        }

        /// <summary>
        /// An unsaved order links no ids. A saved one links only its own Id, so tag changes apply
        /// to this ship order alone.
        /// </summary>
        private IList<long> LinkedShipOrderIds()
        {
            if (!Id.HasValue)
            {
                return [];
            }

            return [Id.Value];
        }
        #endregion Location tags

        #region ItemCommands

        /// <summary>
        /// The window parameter is unused. Nothing opens when no line is selected or the selected
        /// line has no ItemId. Otherwise the item record is opened through the transaction
        /// navigation helper.
        /// </summary>
        public DelegateCommand OpenItemCommand => GetCommand(
                    () => OpenItemCommand,
                    (BaseChildControl x) =>
                    {
                        if (SelectedShipOrderItem?.ItemId is not { } id)
                        {
                            return;
                        }
                        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item, id);
                    });

        #endregion ItemCommands

        #region PackingAndCasesCommands

        public DelegateCommand ShowPackingPanelCommand => GetCommand(
            () => ShowPackingPanelCommand,
            ShowPackingPanel);

        /// <summary>
        /// Both case-label commands share CanPrintCaseLabels. The PackingItems setter re-raises
        /// CanExecute so these buttons follow packing changes.
        /// </summary>
        public DelegateCommand PrintLabelsCommand => GetCommand(
                    () => PrintLabelsCommand,
                    PrintCaseLabels,
                    CanPrintCaseLabels);

        public DelegateCommand PrintGroupedLabelsCommand => GetCommand(
            () => PrintGroupedLabelsCommand,
            PrintGroupedCaseLabels,
            CanPrintCaseLabels);

        public DelegateCommand PrintGenericLabelCommand => GetCommand(
            () => PrintGenericLabelCommand,
            PrintGenericLabel);

        public DelegateCommand PrintReserveLabelsCommand => GetCommand(
            () => PrintReserveLabelsCommand, 
            PrintReserveLabels);

        public DelegateCommand PrintCartonsCommand => GetCommand(
                    () => PrintCartonsCommand,
                    PrintCartons,
                    CanPrintCartons);

        public DelegateCommand PrintPalletsCommand => GetCommand(
                    () => PrintPalletsCommand,
                    PrintPallets,
                    CanPrintPallets);

        #endregion

        #region Custom properties

        public bool UseFreight
        {
            get { return _useFreight; }
            set => SetProperty(() => UseFreight, ref _useFreight, value);
        }

        public bool EnableCasesForShipOrder
        {
            get { return _enableCasesForShipOrder; }
            set => SetProperty(() => EnableCasesForShipOrder, ref _enableCasesForShipOrder, value);
        }

        public bool UseCases
        {
            get { return _useCases; }
            set => SetProperty(() => UseCases, ref _useCases, value);
        }

        /// <summary>
        /// A plain auto-property: changing it raises no notification.
        /// </summary>
        public bool AutomaticallyRoundUpQty { get; set; }

        public bool HideCasesLabelsOnShipOrder
        {
            get { return _hideCasesLabelsOnShipOrder; }
            set => SetProperty(() => HideCasesLabelsOnShipOrder, ref _hideCasesLabelsOnShipOrder, value);
        }

        public bool ShowServiceItemOnPackingSlipPdfAndFreight
        {
            get { return _showServiceItemOnPackingSlipPdfAndFreight; }
            set => SetProperty(() => ShowServiceItemOnPackingSlipPdfAndFreight, ref _showServiceItemOnPackingSlipPdfAndFreight, value);
        }

        public string PackingItemsInfo
        {
            get { return _packingItemsInfo; }
        }

        #endregion

        #region My transactions total fields

        /// <summary>
        /// Passes the model's value through with no notification here, so views refresh it only
        /// when something else raises its name.
        /// </summary>
        public decimal? TotalWeight => base.Model.TotalWeight;

        /// <summary>
        /// Writes straight to the model and notifies. Any change tracking comes from code
        /// elsewhere, not from this setter.
        /// </summary>
        public decimal? TotalWeightOverriden { get => base.Model.TotalWeightOverriden; set { base.Model.TotalWeightOverriden = value; RaisePropertyChanged(() => TotalWeightOverriden); } }

        /// <summary>
        /// Sums NumberOfPallets over the lines that have one, and gives 0 with no lines. For
        /// example, 2, null and 3 give 5.
        /// </summary>
        public decimal? TotalPalletsCalculated =>
            ShipOrderItems?.Where(x => x.NumberOfPallets.HasValue).Sum(x => x.NumberOfPallets) ?? 0;

        public decimal? TotalCasesCalculated { 
            get {
                // Packing rows count as cases unless their unit of measure is a Fee type. A row
                // with no unit of measure still counts.
                var totalPacking = PackingItems?.Count(m => m.UnitOfMeasure?.Type != UnitOfMeasureType.Fee) ?? 0;
                decimal? casesTotal = totalPacking > 0 ? totalPacking : null;
                // A count of 0 becomes null, which fails the comparison, so the method falls back
                // to the lines. For example, 3 cases plus 1 fee row return 3. With no packing
                // rows, lines with case packs 4 and 6 return 10.
                if (casesTotal > 0)
                {
                    return casesTotal;
                }

                return ShipOrderItems?.Where(x => x.CasePack.HasValue).Sum(x => x.CasePack) ?? 0;
            }
        }

        /// <summary>
        /// The stored cases total on the model, kept apart from the calculated figure above.
        /// Setting it notifies the view.
        /// </summary>
        public decimal? CasesTotal { get => base.Model.CasesTotal; set { base.Model.CasesTotal = value; RaisePropertyChanged(() => CasesTotal); } }

        public IList<ShipOrderPackingItemDto> PackingItems
        {
            get => base.Model.PackingItems;
            // Stores the list on the model, re-evaluates command availability (the label and
            // carton printing gates), then rebuilds the packing info. Assigning Model.PackingItems
            // directly skips both steps.
            set
            {
                base.Model.PackingItems = value;
                RaiseCanExecuteChanged();
                InitPackingInfo();
            }
        }

        #endregion
    }
}
