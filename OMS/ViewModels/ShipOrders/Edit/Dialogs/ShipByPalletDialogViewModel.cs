/*
 * Drives a dialog that ships the pallets a user has selected. On initialization it decides whether
 * adding a pallet should also pull in its related pallets. That happens only when the user has the
 * ShipViaPallet role and the company setting ByDefaultShipAllPalletsFromShipOrder is on. Save then
 * runs its checks in a fixed order: whether the pallets can ship, whether each has orders and
 * items, and whether checklists are filled. Only after all of them pass does it ship by pallets
 * and reset. Searches are scoped to the current warehouse and request quantities, so CanAddPallet
 * can reject pallets with nothing in stock.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Settings;
using OMS.Reports.ReportDesigner;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.OrderChecklist;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.Reports;
using OMS.Resources;
using OMS.Schedule.Common.Services;
using OMS.Schedule.Shipping.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Strings = OMS.Resources.Dictionary;

namespace OMS.ViewModels.ShipOrders.Edit.Dialogs
{
    public class ShipByPalletDialogViewModel : BaseShipReceiveByPalletDialogViewModel
    {
        private readonly ShipOrderService _shipOrderService;
        private readonly TransferOrderService _transferOrderService;
        private readonly ItemReceiptService _itemReceiptService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SecurityManager _securityManager;
        private readonly ShippingScheduleService _shippingScheduleService;
        private readonly OrderChecklistManager _orderChecklistManager;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        /// <summary>
        /// Stays false until InitializeInternal sets it, so ActionAfterAdd loads no related pallets
        /// before initialization.
        /// </summary>
        private bool _shipAllPalletsFromShipOrder;

        public bool ShipAllPalletsFromShipOrder => _shipAllPalletsFromShipOrder;

        public ShipByPalletDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, PalletService palletService, ITransactionNavigationHelper transactionNavigationHelper,
            ShipOrderService shipOrderService, TransferOrderService transferOrderService, ItemReceiptService itemReceiptService, MessageDialog messageDialog, 
            PrinterSettingManager printerSettingManager, CompanySettingsProvider companySettingsProvider, SecurityManager securityManager, ShippingScheduleService shippingScheduleService, OrderChecklistManager orderChecklistManager, ShipOrderPrintManager shipOrderPrintManager, IReportSettingsCacheManager reportSettingsCacheManager, CustomReportService customReportService, ReportTypeInitializer reportTypeInitializer)
            : base(validationManager, viewParams, navigationManager, messenger, palletService, transactionNavigationHelper, messageDialog, printerSettingManager, reportSettingsCacheManager, companySettingsProvider, customReportService, reportTypeInitializer)
        {
            _shipOrderService = shipOrderService;
            _transferOrderService = transferOrderService;
            _itemReceiptService = itemReceiptService;
            _companySettingsProvider = companySettingsProvider;
            _securityManager = securityManager;
            _shippingScheduleService = shippingScheduleService;
            _orderChecklistManager = orderChecklistManager;
            _shipOrderPrintManager = shipOrderPrintManager;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            var companySettings = await _companySettingsProvider.Get();
            // Both the role and the company default must hold; either one missing turns
            // related-pallet loading off.
            bool canShipViaPallet = _securityManager.CurrentUser.Roles.Contains(UserRoles.ShipViaPallet);

            _shipAllPalletsFromShipOrder = (canShipViaPallet) && companySettings.ByDefaultShipAllPalletsFromShipOrder;
            // The property is read-only and backed by this field, so bindings learn of the change
            // only through this explicit notification.
            RaisePropertyChanged(nameof(ShipAllPalletsFromShipOrder));
            if (ShipAllPalletsFromShipOrder)
            {
                var palletIds = SelectedPallets.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
                // The load is not awaited, so initialization returns true before the related
                // pallets arrive and they join the selection later. Pallets without an id
                // contribute nothing to the list.
                LoadRelatedPalletsAsync(palletIds).Forget();
            }
            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {            
            // The busy indicator stays on across every await below, and each early return switches
            // it off before leaving.
            Wait(true);
            var palletIds = SelectedPallets.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            var canShipResult = await _shipOrderService.CanShipPallets(palletIds);
            // A single pallet that cannot ship blocks the whole save, and nothing is shipped in
            // that case.
            if (canShipResult.Any(x => !x.CanShip))
            {
                // The count covers all results, not only the failing ones. With 1 result the
                // number is prefixed to the singular text; with 3 results, "3" is prefixed to the
                // plural text.
                string message = canShipResult.Count < 2 ? canShipResult.Count + Strings.m_BulkAproveAndPrintSingleSaleOrder : canShipResult.Count + Strings.m_BulkAproveAndPrintMultipleSaleOrder;

                // The dialog receives its model through ViewParams under "InputModel", offering
                // four print types.
                ViewParams["InputModel"] = new BulkApproveAndPrintDialogModel() { Message = message, CanShipShipOrderResults = canShipResult, PrintTypes = new List<OrderPrintDialogTypes>() { OrderPrintDialogTypes.SendToPick, OrderPrintDialogTypes.PackingListByPallet, OrderPrintDialogTypes.PackingListBySku, OrderPrintDialogTypes.PackingListValidation } };
                DialogControl<object> dialog = new(typeof(OMS.UserControls.Orders.BulkApproveAndPrintDialog));
                // Printing runs only when the dialog returns a list of print types. It covers
                // every result that has an id, shippable or not.
                if (await dialog.ShowDialog<object>() is List<OrderPrintDialogTypes> printTypes) await _shipOrderPrintManager.PrintByDialogResult(new SendToPickDialogResultModel() { PrintTypes = printTypes.ToList() }, canShipResult.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(), true);

                Wait(false);
                // Returning false reports that the save did not complete.
                return false;
            }
            var assignmentResult = await PalletService.HasAssignedShipOrdersAsync(palletIds);
            var palletsWithNoOrders = assignmentResult.PalletsWithNoOrders;
            var palletsWithNoInventories = assignmentResult.PalletsWithNoInventories;
            // Missing orders are checked before missing items, so when both occur only the orders
            // warning is shown.
            if (palletsWithNoOrders.Count > 0)
            {
                string palletNames = string.Join(", ", palletsWithNoOrders);
                string text = string.Format(Strings.NoOrdersAssignedToPalletsToShip, palletNames);
                MessageDialog.Show(text, MessageType.Warning);
                Wait(false);
                return false;
            }
            if (palletsWithNoInventories.Count > 0)
            {
                string palletNames = string.Join(", ", palletsWithNoInventories);
                string text = string.Format(Strings.NoItemsAssignedToPalletsToShip, palletNames);
                MessageDialog.Show(text, MessageType.Warning);
                Wait(false);
                return false;
            }
            // Ship order ids come from every order on every selected pallet; an order on several
            // pallets appears more than once.
            var shipOrderIds = SelectedPallets.SelectMany(x => x.ShipOrders).Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Take is int.MaxValue so every open schedule item for those orders comes back in one
            // page.
            var scheduleItems = await _shippingScheduleService.Search(new ShippingScheduleFilter() { Ids = shipOrderIds, OnlyOpen = true, Skip = 0, Take = int.MaxValue });
            // An item is kept only when a result with its ship order id exists and has CanShip
            // set. Items whose order has no matching result are dropped.
            var shippableItems = scheduleItems.Where(item => { var result = canShipResult.FirstOrDefault(x => x.Id == item.ShipOrder.Id); return result != null && result.CanShip; });
            // Only schedule items that implement IRequiredChecklist go through the checklist step.
            var checklistOrders = shippableItems.OfType<IRequiredChecklist>().ToList();
            if (checklistOrders.Count > 0)
            {
                var checklistLogs = _orderChecklistManager.BulkOpen(checklistOrders, BusinessObjectType.ShipOrder);
                // Saving stops without shipping unless BulkOpen returns exactly as many logs as
                // there are schedule items in total, not just checklist items.
                if (checklistLogs.Count != scheduleItems.Count)
                {
                    Wait(false);
                    return false;
                }

                // Empty logs are discarded; only logs with content are persisted.
                var filledLogs = checklistLogs.Where(x => x.IsEmpty == false).ToList();
                await _orderChecklistManager.BulkSaveOrderChecklistLog(filledLogs);
            }

            // Shipping happens only after every check above has passed and the checklist logs have
            // been saved.
            await _shipOrderService.ShipByPallets(palletIds);

            Wait(false);
            // Reset runs only on a successful ship.
            Reset();
            return true;
        }

        /// <summary>
        /// LoadQty is requested so that InStockQty is filled in, which CanAddPallet needs to judge
        /// stock.
        /// </summary>
        protected override PalletFilter GetFilter(string name, int skip, int take)
        {
            return new PalletFilter()
            {
                Name = name,
                WarehouseId = WarehouseId,
                LoadQty = true,
                Skip = skip,
                Take = take
            };
        }

        protected override async Task SearchPalletByBarcodeInternalAsync(string barcode)
        {
            // The barcode is matched against name or barcode with no status filter. When several
            // pallets match, only the first is added.
            var pallets = await PalletService.Search(new PalletFilter { NameOrBarcode = barcode, WarehouseId = WarehouseId, LoadQty = true });

            if (pallets.Count > 0)
            {
                var first = pallets.First();
                AddPallet(first);
                return;
            }

            // An unmatched barcode is passed to the handler as the argument of the
            // PalletWasNotFound error.
            ExceptionHandler(OMS.Exceptions.OmsExceptionType.PalletWasNotFound, ResultCode.ShipOrder_PalletNotFound, [barcode]);
        }

        /// <summary>
        /// Related pallets are loaded and awaited here only when the option is on and the added
        /// pallet has an id.
        /// </summary>
        protected override async Task ActionAfterAdd(PalletListDto pallet)
        {
            if (ShipAllPalletsFromShipOrder)
            {
                if (pallet.Id.HasValue)
                {
                    await LoadRelatedPalletsAsync(pallet.Id.Value);
                }
            }
        }

        protected override bool CanAddPallet(PalletListDto pallet)
        {
            // A pallet with zero or negative stock is rejected: the warning names the pallet, and
            // Clear runs before returning false.
            if (pallet.InStockQty <= 0)
            {
                string message = string.Format(Strings.NoItemsAvailableForShipAssignedToPallet, pallet.Name);
                MessageDialog.Show(message, MessageType.Warning);
                Clear();
                return false;
            }
            return true;
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Save stays disabled until at least one pallet is selected, on top of whatever the
            // base class requires.
            return base.CanSave(window) && SelectedPallets.Any();
        }

        protected override async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
        {
            PalletFilter palletFilter = GetFilter(filter.Search, (int)filter.Skip, (int)filter.Take);
            // The list search, unlike the barcode search, is limited to pallets with Open status.
            palletFilter.Status = PalletStatus.Open;
            var pallets = await PalletService.Search(palletFilter);
            // A Skip of 0 means a new search, so the collection is replaced; later pages are
            // appended to it. The return value tells whether this page had any pallets.
            if (filter.Skip == 0)
            {
                Pallets = new ObservableRangeCollection<PalletListDto>(pallets);
            }
            else
            {
                Pallets.AddRange(pallets);
            }
            return pallets.Any();
        }

        /// <summary>
        /// Pallets already selected are skipped by id, so loading related pallets that overlap the
        /// selection adds no duplicates. Adding keeps the earlier selections.
        /// </summary>
        private void AddPallets(IList<PalletListDto> pallets)
        {
            foreach (var pallet in pallets)
            {
                // Adding goes through AddPallet one pallet at a time, so each pallet passes
                // through the same single-add path.
                if (!Contains(pallet))
                {
                    AddPallet(pallet);
                }
            }
        }

        private bool Contains(PalletListDto pallet)
        {
            // A pallet without an id is never treated as already selected, so id-less pallets are
            // always added.
            if (pallet?.Id == null)
            {
               return false;
            }

            return SelectedPallets.Any(x => x.Id == pallet.Id);
        }

        private async Task LoadRelatedPalletsAsync(long palletId)
        {
            // Wraps the single id in a one-element list and reuses the list overload.
            await LoadRelatedPalletsAsync([palletId]);
        }

        private async Task LoadRelatedPalletsAsync(IList<long> palletIds)
        {
            // The service result goes straight into AddPallets, which drops pallets already
            // selected by id.
            AddPallets(await PalletService.LoadRelatedPalletsAsync(palletIds));
        }
    }
}
