/*
 * Coordinates the eCommerce LTL label workflows behind the UI. It bulk-cancels shipments, opens
 * the pallets dialog and saves its result, and runs send-to-pick followed by optional pick order
 * dialogs and printing. It also merges and unmerges label item view models. Dialogs and windows
 * get their input through the shared ViewParams, so each key is written before the window that
 * reads it is opened. Merging groups items by customer, destination address and source warehouse,
 * then builds one combined item view model per group and hands both the combined and source items
 * to the main view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Core.Providers;
using OMS.Navigation;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ShipOrders;
using System.Threading.Tasks;
using OMS.Client.Data;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Domain.Models.EcommerceShippingSchedule;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.PickOrder.Filters;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Models.Address;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.UserControls.Ship.Dialogs;
using OMS.View.Core.Controls.Dialog;

namespace OMS.ViewModels.EcommerceShippingSchedule.Managers
{
    /// <summary>
    /// This manager should be used to send two or more orders labels for print/pick basically from eCommerce UI
    /// </summary>
    public class CreateLtlLabelManager
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Shared parameter bag that the opened dialogs and windows read their input from.
        /// </summary>
        private readonly MireDex.Client.Utils.ViewParams _viewParams;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly PickOrderPrintService _pickOrderPrintService;
        private readonly MessageDialog _messageDialog;
        private readonly EcommerceShippingScheduleService _eCommerceShippingScheduleService;
        private readonly ShipOrderService _shipOrderService;

        public CreateLtlLabelManager(CompanySettingsProvider companySettingsProvider, MireDex.Client.Utils.ViewParams viewParams,
            NavigationExplorer navigationExplorer, PrinterSettingManager printerSettingManager, ShipOrderPrintManager shipOrderPrintManager,
            PickOrderPrintService pickOrderPrintService, MessageDialog messageDialog,
            EcommerceShippingScheduleService eCommerceShippingScheduleService, ShipOrderService shipOrderService)
        {
            _eCommerceShippingScheduleService = eCommerceShippingScheduleService;
            _shipOrderService = shipOrderService;
            _companySettingsProvider = companySettingsProvider;
            _viewParams = viewParams;
            _navigationExplorer = navigationExplorer;
            _printerSettingManager = printerSettingManager;
            _shipOrderPrintManager = shipOrderPrintManager;
            _pickOrderPrintService = pickOrderPrintService;
            _messageDialog = messageDialog;
        }

        /// <summary>
        /// Cancels the shipments (labels) of the ship orders; the result tells which were cancelled
        /// and which failed, with their tracking numbers by carrier.
        /// </summary>
        public async Task<CancelShipmentResult> CancelShipmentsAsync(IEnumerable<long> shipOrderIds)
        {
            // Copies the ids into a list before handing them to the service.
            return await _eCommerceShippingScheduleService.BulkCancelShipmentsByShipOrders(shipOrderIds.ToList());
        }

        /// <summary>
        /// Shows the LTL pallets dialog for the ship order and saves the pallets entered; null
        /// when the dialog is cancelled, and then nothing is saved.
        /// </summary>
        public async Task<SaveShipOrderLtlPalletsModel> ShowAndSaveLtlPalletsAsync(ShipOrderLtlPalletsInfoModel ltl)
        {
            // The dialog reads its input through the view params, so it is set before the dialog
            // is built.
            _viewParams["InputParameter"] = ltl;
            // Tracking number validation is skipped unless the company setting requires a tracking
            // number before shipping: a true setting gives false here.
            _viewParams["SkipTrackingNumberValidation"] = !(await _companySettingsProvider.Get()).ShipOrderCannotShipWithoutTrackingNumber;

            var result = await new DialogControl<SaveShipOrderLtlPalletsModel>(typeof(CreateLtlPalletsDialogControl)).ShowDialog();
            if (result == null)
            {
                return null;
            }

            await _shipOrderService.SaveLtlPallets(result);

            return result;
        }

        /// <summary>
        /// Opens the send-to-pick window for the ids and, depending on its result, opens pick
        /// orders and prints labels, packing slips and pick lists; waitMethod is called with true
        /// before printing and with false afterwards.
        /// </summary>
        public async Task ShowSendToPick(BaseChildControl window, Action<bool> waitMethod, params long[] ids)
        {
            // Company settings are read once, before the window opens, and that snapshot drives
            // every printing decision below.
            var companySettings = await _companySettingsProvider.Get();
            _viewParams["InputModel"] = ids.ToList();
            // A closed window, a null output or any other result type ends the method without
            // further action.
            var resultObj = _navigationExplorer.ShowEcommerceSendToPickWindow()?.OutputResult;
            if (resultObj is EcommerceShippingScheduleSendToPickResult resultModel)
            {
                // Ship orders without an Id are dropped, and only the remaining ids are used to
                // print labels.
                var savedShipOrderIds = resultModel.ShipOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
                if (resultModel.ShopPickOrderBeforePrint)
                {
                    // One pick order opens its edit dialog, several open the list filtered to the
                    // current time, and none opens nothing.
                    if (resultModel.PickOrderIds.Count == 1)
                    {
                        _viewParams["Id"] = resultModel.PickOrderIds.First();
                        _navigationExplorer.ShowPickOrderEditDialog();
                    }
                    else if (resultModel.PickOrderIds.Count > 1)
                    {
                        _viewParams["InputFilterParams"] =
                            new PickOrderFilter { DateFrom = DateTime.Now, DateTo = DateTime.Now };
                        _navigationExplorer.ShowPickOrderListDialog();
                    }
                }

                // All printing, including the packing slip and the pick list, depends on at least
                // one saved ship order having an Id.
                if (savedShipOrderIds.Count > 0)
                {
                    try
                    {
                        // The finally block below turns the wait state off even when a print call
                        // throws.
                        waitMethod(true);
                        var printerSettings = _printerSettingManager.Settings;
                        string shipOrderPrinter = printerSettings.PackingSlipPdfPrinter;
                        string pickOrderPrinter = printerSettings.PickOrderPdfPrinter;

                        if (!companySettings.PickAndGenerateLabelDoNotPrintLabels)
                        {
                            IList<long> shipOrderIdsPrintLabel;
                            if (companySettings.PickAndGenerateLabelDoNotPrintLabelsForMultiItemQtyOrder)
                            {
                                // Multi-item quantity orders are removed by id: saved ids [1, 2,
                                // 3] with multi-item ids [2] print labels for [1, 3], and a null
                                // or empty multi-item list keeps all saved ids.
                                shipOrderIdsPrintLabel = resultModel.MultiItemQtyOrderIds?.Count > 0
                                    ? savedShipOrderIds.WhereNotInBy(resultModel.MultiItemQtyOrderIds,
                                        (shipOrderId, multiItemShipOrderId) => shipOrderId == multiItemShipOrderId).ToList()
                                    : savedShipOrderIds;
                            }
                            else
                            {
                                shipOrderIdsPrintLabel = savedShipOrderIds;
                            }

                            if (shipOrderIdsPrintLabel.Count > 0)
                            {
                                await _shipOrderPrintManager.PrintStampsLabels(window, shipOrderIdsPrintLabel, null, doNotPrintPackingSlip: companySettings.PickAndGenerateLabelDoNotPrintPackingSlip);
                            }
                        }

                        if (resultModel.PrintPackingSlip)
                        {
                            // The packing slip gets the full ShipOrders list from the result,
                            // including entries without an Id, and does not depend on the label
                            // settings.
                            await _shipOrderPrintManager.PrintReport(window, resultModel.ShipOrders, printerName: shipOrderPrinter, collate: printerSettings.PackingSlipPdfPrinterCollate);
                        }

                        if (resultModel.PrintPickList)
                        {
                            await _pickOrderPrintService.PrintMultiReport(window, resultModel.PickOrderIds, pickOrderPrinter, collate: printerSettings.PickOrderPdfPrinterCollate);
                        }
                    }
                    finally
                    {
                        waitMethod(false);
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least two items. Items are grouped and confirmed with the user, then one
        /// combined item is built per group and passed to the main view model along with the source
        /// items.
        /// </summary>
        public async Task MergeLtlData(CreateLtlLabelViewModel mainViewModel, IList<CreateLtlLabelItemViewModel> items)
        {
            if (items.Count <= 1)
            {
                _messageDialog.Show("You need to select two or more orders for merge", MessageType.Info, System.Windows.MessageBoxButton.OK);
                return;
            }

            var groups = new List<Tuple<long?, OrderAddressDto, WarehouseDto, IList<CreateLtlLabelItemViewModel>>>();
            foreach (var item in items)
            {
                // Items match a group when they have the same customer, both destination addresses
                // are null or AddressEquals holds, and the warehouse Ids are equal; two items with
                // no from address both give a null Id, so they match.
                var group = groups.FirstOrDefault(x => x.Item1 == item.CustomerId && ((x.Item2 == null && item.Address == null) || (x.Item2?.AddressEquals(item.Address) ?? false)) && x.Item3?.Id == item.FromAddress?.Id);
                if (group is not null)
                {
                    group.Item4.Add(item);
                }
                else
                {
                    groups.Add(new(item.CustomerId, item.Address, item.FromAddress, new List<CreateLtlLabelItemViewModel>
                    {
                        item
                    }));
                }
            }

            // A single group always holds every item, at least two, so it merges without a prompt.
            if (groups.Count > 1)
            {
                // Nothing can be merged when every group holds one item; for example, three orders
                // with three different customers give three single-item groups.
                if (groups.All(x => x.Item4.Count == 1))
                {
                    _messageDialog.Show("Orders with different Customers or From / To shipping addresses couldn`t be merged", MessageType.Info, System.Windows.MessageBoxButton.OK);
                    return;
                }

                var result = _messageDialog.Show("Orders have different Customers or From / To shipping addresses. Group them anyway?", MessageType.Warning, System.Windows.MessageBoxButton.YesNo);
                if (result == System.Windows.MessageBoxResult.No)
                    return;

                // After the user agrees, single-item groups are dropped, so only groups with two
                // or more items are merged and passed on as sources.
                groups = groups.Where(x => x.Item4.Count > 1).ToList();
            }

            var shouldCleanCarrier = false;
            foreach (var group in groups)
            {
                // Items are keyed by the carrier Id and service Id pair, so the same carrier with
                // different services also counts as a mismatch.
                var itemsHasSeveralCarriersMergedTogether =
                    group.Item4.GroupBy(x => new {CarrierId = x.Carrier?.Id, ServiceId = x.SelectedServiceType?.Id}).ToList().Count > 1;
                if (itemsHasSeveralCarriersMergedTogether)
                {
                    var result = _messageDialog.Show("Selected orders have different Carrier or Service. Do you want to clear them?",
                        MessageType.Warning, System.Windows.MessageBoxButton.YesNo);
                    if (result == System.Windows.MessageBoxResult.No)
                        return;

                    // One confirmation clears the carrier and service for every group, not just
                    // the mismatched one, and the loop stops after the first mismatch.
                    shouldCleanCarrier = true;
                    break;
                }
            }

            // Each BuildMergedItem call starts right away, so all groups initialize concurrently;
            // reading Result after WhenAll does not block.
            var mergedItemsTasks = new List<Task<CreateLtlLabelItemViewModel>>();
            foreach (var itemInGroup in groups)
            {
                var resultItem = BuildMergedItem(itemInGroup, mainViewModel, shouldCleanCarrier);
                mergedItemsTasks.Add(resultItem);
            }

            await Task.WhenAll(mergedItemsTasks);

            var mergedItems = mergedItemsTasks.Select(x => x.Result).ToList();
            // The source items passed here are those of the groups that were kept, which excludes
            // any dropped single-item groups.
            mainViewModel.AddMergedItems(mergedItems, groups.SelectMany(x => x.Item4).ToList());
        }

        public void UnmergeLtlData(CreateLtlLabelViewModel mainViewModel, IList<CreateLtlLabelItemViewModel> items)
        {
            // Only combined items that wrap more than one source item are split, and the filtered
            // list is what gets passed to the main view model.
            items = items.Where(x => x.MergedItems?.Count > 1).ToList();
            var resultMergedItems = new List<CreateLtlLabelItemViewModel>();
            foreach (var item in items)
            {
                foreach (var mergedItem in item.MergedItems)
                {
                    // The combined item's carrier, address, service, ship date and payment account
                    // are copied back to each source item, so edits made on the merged row carry
                    // over.
                    mergedItem.SetCarrierInternal(item.Carrier);
                    mergedItem.Model.Address = item.Address;
                    mergedItem.Model.PreselectedService = item.SelectedServiceType;
                    mergedItem.Model.ShipDate = item.ShipDate;
                    mergedItem.PaymentAccount = item.PaymentAccount;
                    resultMergedItems.Add(mergedItem);
                }
            }

            if (resultMergedItems.Count > 0)
            {
                mainViewModel.AddMergedItems(resultMergedItems, items);
            }
        }
        
        /// <summary>
        /// Builds one combined view model for a group. Rate, quantity and total weight are summed,
        /// with a null rate or quantity counted as zero, so rates 10, null and 5 give 15. Sale and
        /// ship orders are de-duplicated by Id, but ship order items are concatenated as they are.
        /// Customer, addresses, name, ship date and payment accounts come from the first item.
        /// </summary>
        private async Task<CreateLtlLabelItemViewModel> BuildMergedItem(
            Tuple<long?, OrderAddressDto, WarehouseDto, IList<CreateLtlLabelItemViewModel>> itemInGroup,
            CreateLtlLabelViewModel mainViewModel,
            bool cleanCarrier)
        {
            var first = itemInGroup.Item4.First();
            var items = itemInGroup.Item4;
            var model = new ECommerceShippingScheduleSendToPickItemDto
            {
                Customer = first.Model.Customer,
                Rate = items.Sum(x => x.Rate ?? 0),
                Carrier = cleanCarrier ? null : first.Carrier,
                Qty = items.Sum(x => x.Qty ?? 0),
                Address = first.Model.Address,
                FromAddress = first.Model.FromAddress,
                PreselectedService = cleanCarrier ? null : first.SelectedServiceType,
                SaleOrders = items.SelectMany(x => x.SaleOrders).DistinctBy(x => x.Id).ToList(),
                ShipDate = first.ShipDate,
                ShipOrders = items.SelectMany(x => x.ShipOrders).DistinctBy(x => x.Id).ToList(),
                ShipOrderItems = items.SelectMany(x => x.Model.ShipOrderItems).ToList(),
                ToFullName = first.Model.ToFullName,
                TotalOrderWeight = items.Sum(x => x.Model.TotalOrderWeight),
                FedexPaymentAccount = first.Model.FedexPaymentAccount,
                UPSPaymentAccount = first.Model.UPSPaymentAccount
            };
            var vm = DependencyLocatorBase.Resolve<CreateLtlLabelItemViewModel>();
            vm.ParentViewModel = mainViewModel;
            vm.Model = model;
            vm.MergedItems = items;
            // Confirmation is required when any source item requires it.
            vm.ConfirmationRequired = items.Any(x => x.ConfirmationRequired);
            vm.Packages = new();
            vm.PackagesWithLabel = new();
            var carriersTask = vm.InitCarriers();
            var initTask = vm.Initialize();
            // Carrier loading and initialization run concurrently, and the carrier is applied only
            // after both have finished.
            await Task.WhenAll(carriersTask, initTask);
            vm.SetCarrierInternal(model.Carrier);
            return vm;
        }
    }
}
