/*
 * Sets up the ship order editor's two column pickers, merges scanned items into order lines, and
 * runs the save path. Save and QuickSave both go through SaveInternal, which checks each line's
 * serial numbers and pallet counts. It then either creates partially shipped orders, when more
 * pallets are required than are assigned plus still remaining, or checks quantities against
 * availability and saves through the Save helper together with an order report payload. The steps
 * share the PalletShipmentModel, a list of actions that run only after a successful save, and
 * _needPaymentBoardCollectionAssignment, which SavePaymentBoards sets before the save reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Pallet;
using OMS.Domain.Models.ShipOrders;
using OMS.Navigation;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.ShipOrders.Edit.Dialogs.Model;
using OMS.ViewModels.ShipOrders.Edit.Managers;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.ShipOrders.Edit.Dialogs;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.ScanLogHistory;
using MireDex.Client.Utils;

using OMS.ViewModels.ShipOrders.Edit.Dialogs.ResolvePallets;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.ViewModels.Reports;
using Newtonsoft.Json;
using OMS.View.Core.Extensions;
namespace OMS.ViewModels.ShipOrders.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel
    {
        #region Private Methods

        /// <summary>
        /// Registers the line grid's columns in a fixed order under the "Ship Order Edit" name.
        /// Visibility and display name are handed over as delegates rather than current values, so
        /// form builder settings and user roles are read when the column item calls them.
        /// </summary>
        protected async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // Each column is a fresh instance resolved from the container; a missing visibility or
            // display-name function is passed on as null.
            void AddColumn(string header, Func<bool> isVisible = null, Func<string> displayName = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(header, true, isVisible, displayName);
                columns.Add(column);
            }

            // The check compares with true, so missing settings for the ship order or the field
            // make the column hidden rather than throwing.
            AddColumn("Line #",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.LineNumber?.DisplayOnUi == true);

            // Area takes both its visibility and its name from members of this view model instead
            // of form builder settings.
            AddColumn("Area", ShowAreaColumn, () => AreaDictionaryName);

            // This column's visibility depends on the current user's roles, not on form builder
            // settings.
            AddColumn("Item Quick View",
                () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ItemQuickView));

            AddColumn("MP #",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.ManufacturePartNumber?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.ManufacturePartNumber?.DisplayName);

            AddColumn("Description",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Description?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Description?.DisplayName);

            AddColumn("Brand", ShowBrandColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Brand?.DisplayName);

            AddColumn("Category", ShowCategoryColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Category?.DisplayName);

            AddColumn("Qty",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Qty?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Qty?.DisplayName);

            AddColumn("Scanned Qty",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.ScannedQty?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.ScannedQty?.DisplayName);

            AddColumn("Ship Available", ShowAvailColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.ShipAvailable?.DisplayName);

            AddColumn("Pick Status",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.PickStatus?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.PickStatus?.DisplayName);

            AddColumn("UOM", ShowUomColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.UOM?.DisplayName);

            // The case and pallet columns take their display names from the Item section of the
            // settings, not the ShipOrder section.
            AddColumn("Unit Per Case", ShowUnitPerCaseColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayName);

            AddColumn("Num. of Cases", ShowNumOfCasesColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayName);

            AddColumn("Case Per Pallet", ShowCasePerPalletColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayName);

            AddColumn("Num. of Pallets", ShowNumOfPalletsColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayName);

            AddColumn("Landed Cost",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.LandedCost?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.LandedCost?.DisplayName);

            AddColumn("Location",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Location?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Location?.DisplayName);

            AddColumn("Lot #",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.LotNumber?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.LotNumber?.DisplayName);

            AddColumn("Pallet #",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.PalletNumber?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.PalletNumber?.DisplayName);

            AddColumn("Consignment", ShowConsignmentColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Consignment?.DisplayName);

            AddColumn("Status",
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Status?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Status?.DisplayName);

            // Returns whatever the selector's Init reports.
            return await ColumnSelector.Init(columns, "Ship Order Edit", true);
        }

        /// <summary>
        /// The expense grid's columns all use only a header, with no visibility or display-name
        /// function.
        /// </summary>
        private async Task<bool> InitExpensesColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            void AddColumn(string header)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(header, true, null, null);
                columns.Add(column);
            }

            AddColumn("Description");
            AddColumn("Ship Available");
            AddColumn("Ship Qty");
            AddColumn("UOM");
            AddColumn("Status");
            AddColumn("Include in Total");
            AddColumn("Include in PDF");
            AddColumn("Exclude from Landed Cost");

            // Uses its own name, separate from the line grid's picker.
            return await ExpensesColumnSelector.Init(columns, "Ship Order Edit Expenses", true);
        }

        /// <summary>
        /// As an event handler this is async void, so the code raising the event does not wait for
        /// the scan log update or the save.
        /// </summary>
        private async void ScanItemsDetailedPanelViewModelOnAddedItems(object sender, EventArgs e)
        {
            var outputItems = ScanItemsDetailedPanelViewModel.OutputItems;

            // With nothing scanned, no question is asked and nothing is saved.
            if (outputItems.Count == 0)
                return;

            // The description question is asked once for the whole batch, before any scan is
            // matched to a line.
            var shouldOverrideDescription = _messageDialog.Show(Dictionary.m_wantToOverrideItemDescription,
                MessageType.Warning, MessageBoxButton.YesNo);

            var scanLogs = new List<ScanExceptionDto>();
            foreach (var log in outputItems)
            {
                // A scan is matched to the first non-empty line with the same item id; if two
                // lines share an item, only the first gets the quantity. Scans without a matching
                // line are left out of the update. Example: a scan of 3 on a line with ScannedQty
                // 2 leaves it at 5.
                var foundShoItem = ShipOrderItems.FirstOrDefault(x => !x.IsEmptyItem && x.Model.ItemId == log.ItemId);
                if (foundShoItem != null)
                {
                    scanLogs.Add(log);
                    foundShoItem.ScannedQty += log.ScannedQty;
                    // Points the log at the matched ship order item, so the update ties the scan
                    // to that line.
                    log.EntityType = BusinessObjectType.ShipOrderItem;
                    log.EntityId = foundShoItem.Model.Id.Value;
                }
            }

            // The scan log update and the save and reload happen only when at least one scan
            // matched.
            if (scanLogs.Count > 0)
            {
                await _scanLogService.Update(scanLogs, shouldOverrideDescription == MessageBoxResult.Yes, false);
                await SaveAndReload();
            }
        }

        /// <summary>
        /// Offered only for lines with many pallets; a canceled dialog leaves the line's pallets
        /// unchanged.
        /// </summary>
        private void ResolveAndApplyPallets(ShipOrderItemViewModel shoItem)
        {
            if (shoItem.HasManyPallets())
            {
                var result = ShowResolvePalletsDialog(shoItem);
                if (!result.Canceled)
                {
                    ApplyResolvingPallets(shoItem, result.Pallets);
                }
            }
        }

        /// <summary>
        /// Builds the dialog rows. When the pallet shipment map has an entry for this line, rows
        /// come only from pallets that are both in the map and on the line, carrying the map's ship
        /// quantity; otherwise every pallet on the line gets a row. Id.Value requires the line to
        /// have an id.
        /// </summary>
        private ResolvePalletDialogResult ShowResolvePalletsDialog(ShipOrderItemViewModel shoItem)
        {
            var pallets = new List<ResolvePalletModel>();
            var palletShipments = PalletShipmentModel.Map();

            if (palletShipments.TryGetValue(shoItem.Model.Id.Value, out var items))
            {
                foreach (var shoPallet in items)
                {
                    var foundPallet = shoItem.Pallets.FirstOrDefault(x => x.Id == shoPallet.PalletId);
                    if (foundPallet != null)
                    {
                        pallets.Add(new ResolvePalletModel(foundPallet, shoPallet.ShipQty));
                    }
                }
            }
            else
            {
                pallets = shoItem.Pallets.Select(x => new ResolvePalletModel(x)).ToList();
            }

            // The dialog input is passed through ViewParams under the name of its InputModel
            // property. A null Qty is sent as 0, and the description is the first one marked
            // ShowAsDefault.
            ViewParams[nameof(ResolvePalletsDialogViewModel.InputModel)] = new ResolvePalletsDialogInputModel
            {
                ItemName = shoItem.Item?.Name,
                ItemDescription = shoItem.Descriptions.FirstOrDefault(x => x.ShowAsDefault)?.Text,
                ShipQty = shoItem.Qty.GetValueOrDefault(),
                Pallets = pallets
            };

            var result = _navigationExplorer.ShowShipPartialPalletDialog();
            // Any result other than true, including null, counts as canceled.
            return new ResolvePalletDialogResult(result.Result != true,
                result.GetOutputResult<IList<ResolvePalletQtyModel>>());
        }
        #endregion


        #region Overrides

        /// <summary>
        /// Checks run in order: missing line or expense collections block the save, view mode
        /// passes without validation, errors in custom dictionaries or fields block, and then every
        /// non-empty line and expense must be valid. Because of the &amp;&amp;, IsValid is not
        /// called again once one row fails.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (ShipOrderItems == null || Expenses == null)
                return false;

            if (IsView)
                return true;

            if (CustomDictionaries != null && CustomDictionaries.Any(x => x.HasErrors))
                return false;

            if (CustomFields != null && CustomFields.Any(x => x.HasErrors))
                return false;

            var shipOrderItemsValid = ShipOrderItems
                .Where(x => !x.IsEmptyItem)
                .Aggregate(true,
                    (current, item) => current && item.IsValid());

            var shipOrderExpenseItemsValid = Expenses
                .Where(x => !x.IsEmptyItem)
                .Aggregate(true,
                    (current, item) => current && item.IsValid());

            return base.CanSave(window)
                && shipOrderItemsValid
                && shipOrderExpenseItemsValid;
        }

        /// <summary>
        /// Closes the window after saving, since SaveInternal's needClose defaults to true.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            return await SaveInternal(window);
        }

        /// <summary>
        /// Saves without closing and reloads the order only when the save succeeded.
        /// </summary>
        private async Task<bool> QuickSave(BaseChildControl window)
        {
            var result = await SaveInternal(window, false);
            if (result) await RefreshInternal();
            return result;
        }

        /// <summary>
        /// IsInitialized is false while the order is reloaded. The finally block clears Changed,
        /// restores IsInitialized and hides the wait indicator even if loading throws. Location
        /// tags load in the background and are not awaited.
        /// </summary>
        private async Task RefreshInternal()
        {
            try
            {
                this.Wait();

                SerialNumbers.Refresh();
                IsInitialized = false;
                await _shipOrderInitManager.Init(this, Model.Id);
                InitLocationTags().Forget();
                await LoadShippingLockBannerAsync();
                ColumnSelector.Refresh();
                ExpensesColumnSelector.Refresh();
                RaisePropertiesChanged();
            }
            finally
            {
                // Cleared after the reload so the reloaded values do not leave the form marked as
                // edited.
                Changed = false;
                IsInitialized = true;
                this.Wait(false);
            }
        }

        /// <summary>
        /// In view mode none of the checks or writes run: the window is closed and false is
        /// returned. Actions added to additionalOperations during the line checks run only after a
        /// successful save.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool needClose = true)
        {
            IList<Action> additionalOperations = new List<Action>();
            if (!IsView)
            {
                foreach (var soItem in ShipOrderItems.Where(x => !x.IsEmptyItem))
                {
                    // A trackable line whose serial count equals its shipped quantity skips the
                    // serial count and pallet checks below; a serial refresh is queued for after
                    // the save.
                    if (IsValidSerialNumberField(soItem.Model, window, additionalOperations))
                    {
                        continue;
                    }
                    // Otherwise, a trackable line whose Tags count differs from Qty stops the
                    // whole save and moves focus to its serial numbers. This check uses the view
                    // model's Tags and Qty, while the check above uses the model's Tags and
                    // ShippedQty.
                    if (HasSerialNumberActive(soItem) && !ValidSerialNumberCount(soItem, window))
                    {
                        soItem.SerialNumbers.Focus();
                        return false;
                    }

                    // Example: NumberOfPallets 3 with pallet quantities 1 and 1 sums to 2, so the
                    // resolve dialog is offered. A line with no NumberOfPallets is never checked.
                    if (soItem.NumberOfPallets.HasValue && soItem.Pallets.Sum(x => x.Qty) != soItem.NumberOfPallets)
                    {
                        ResolveAndApplyPallets(soItem);
                    }
                }

                IList<OrderDto[]> orders = null;
                var ordersToCreate = PalletShipmentModel.GetOrders();
                var requiredPalletCount = PalletShipmentModel.GetPalletCount();
                var assignedPalletCount = PalletShipmentModel.GetAssignedPalletCount();
                var remainingPalletCount = (ResolvePalletAssignment?.RemainingPalletCount ?? 0);
                // Example: 4 pallets required, 3 assigned and 0 remaining gives 4 > 3, so the
                // order is split; with 4 assigned it is saved normally. A null assignment state
                // counts as 0 remaining.
                var createOrders = requiredPalletCount > assignedPalletCount + remainingPalletCount;

                if (createOrders)
                {
                    // Splitting is refused while any pallet is still unassigned, and the message
                    // shows that count.
                    if (remainingPalletCount > 0)
                    {
                        _messageDialog.Show(string.Format(Dictionary.m_remainingPalletQtyMustBeZero_s, remainingPalletCount), "Operation failed", default(MessageType), default(MessageBoxButton));
                        return false;
                    }
                    // Only an explicit No stops the split; any other answer goes on.
                    var dialogResult = _messageDialog.Show(Messages.OMS_Message_SplitableItemsInfo);
                    if (dialogResult == MessageBoxResult.No)
                        return false;

                    // Only the orders with more than one entry are sent for creation.
                    orders = ordersToCreate.Where(x => x.Length > 1).ToList();
                }
                else
                {
                    // None (no line over availability) and Yes go on, and Yes also lets those
                    // lines go negative; No or Cancel stops the save.
                    var proceed = ValidateShipOrAdjustmentQties(true);
                    if (proceed == MessageBoxResult.No || proceed == MessageBoxResult.Cancel)
                        return false;

                    if (proceed == MessageBoxResult.Yes)
                        ForceAdjustment();
                }

                //Save Patment boards
                try
                {
                    // Runs on both paths before anything is written; a failure is shown to the
                    // user and stops the save.
                    await SavePaymentBoards();
                }
                catch (Exception e)
                {
                    _messageDialog.Show(e.Message, MessageType.Error, MessageBoxButton.OK);
                    return false;
                }

                if (orders != null)
                {
                    // The company id comes from the first order entry that has one; without any,
                    // the save stops with no message.
                    var gatewayCompanyId = orders?.SelectMany(x => x.Select(y => (long?)y.CompanyId))
                        .FirstOrDefault(x => x.HasValue);

                    if (!gatewayCompanyId.HasValue)
                        return false;

                    try
                    {
                        // The wait indicator is cleared in finally, but an exception from the
                        // creation call is not caught here. On success the window closes with the
                        // model as result and true is returned.
                        Wait(true);
                        await _shipOrderService.CreatePartiallyShippedOrders(orders,
                        await CompanyManager.IsGatewayCompany(gatewayCompanyId.Value),
                        IsShippedOutBoundNotificationNumberOrDateChanged(),
                        Model.Id);

                        Changed = false;
                        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = Model });

                        return true;
                    }
                    finally
                    {
                        Wait(false);
                    }
                }
                else
                {
                    // When the pallet shipment was edited here, each line's pallet list is rebuilt
                    // from the shipment map. Map keys with no matching line are skipped, and a
                    // pallet missing from Pallets gets a null name.
                    if (PalletShipmentModel.HasLocalChanges())
                    {
                        foreach (var (key, items) in PalletShipmentModel.Map())
                        {
                            var shoItem = ShipOrderItems.FirstOrDefault(x => x.Model.Id == key);
                            shoItem?.Model.Pallets.Clear();
                            shoItem?.Model.Pallets.AddRange(items.Select(x => new NameQtyDto
                            {
                                Id = x.PalletId,
                                Name = Pallets?.FirstOrDefault(p => p.Id == x.PalletId)?.Name,
                                Qty = x.ShipQty
                            }));
                        }
                    }

                    // The Save helper supplies the company id. Report payloads for all non-empty
                    // lines are built concurrently with Task.WhenAll, null payloads are dropped,
                    // and the rest are serialized as one JSON list. The payment board flag set by
                    // SavePaymentBoards above is read here.
                    var saved = await Save(window, Model, async companyId =>
                                                             await _shipOrderService.SaveWithOrderReportJob(
                                                                                        Model,
                                                       _needPalletsAssignment,
                                                       (await CompanyManager.IsGatewayCompany(companyId)),
                                                       this.GetCashRegisterService().HasOpenSession(),
                                                       new OrderReportJobPayloadDto(
                                                           JsonConvert.SerializeObject(
                                                               (await Task.WhenAll(ShipOrderItems
                                                                   .Where(x => !x.IsEmptyItem)
                                                                   .Select(async x =>
                                                                   {
                                                                       var payload = await OrderReportJobPayloadHelper.BuildShipOrderPayLoad(x.Model);
                                                                       return payload;
                                                                   })))
                                                                .Where(x => x != null).ToList())), needPaymentBoardCollectionAssignment: _needPaymentBoardCollectionAssignment),
                                                        IsShippedOutBoundNotificationNumberOrDateChanged());

                    var correcIds = CheckForCorrectIds(ShipOrderItems.Where(x => x.Model.Status == ShipOrderItemStatus.PartiallyShipped || x.Model.Status == ShipOrderItemStatus.Shipped
                    || x.Model.Status == ShipOrderItemStatus.Wait).ToList());

                    // These operations run only after a successful save.
                    if (saved)
                    {
                        // The queued actions, such as serial number refreshes, run in the order
                        // they were added.
                        foreach (var action in additionalOperations)
                        {
                            action();
                        }

                        Changed = false;
                    }

                    // IsCancel is true when the save did not succeed.
                    if (needClose)
                        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = !saved, Result = Model });

                    return saved;
                }
            }

            // Reached only in view mode.
            Changed = false;
            Close(window);
            return false;
        }


        #endregion

        #region Save support

        /// <summary>
        /// Set on every save by SavePaymentBoards and read when the report job payload is built.
        /// </summary>
        private bool _needPaymentBoardCollectionAssignment;

        /// <summary>
        /// Pallets are assigned with the save when the pallet shipment was edited here.
        /// </summary>
        private bool _needPalletsAssignment => PalletShipmentModel?.HasLocalChanges() == true;

        /// <summary>
        /// The pallets still to be assigned: the pallets the lines ship on (their pallet counts,
        /// rounded up) less those already assigned in the pallet shipment.
        /// </summary>
        public PalletAssignmentState ResolvePalletAssignment
        {
            get
            {
                // Null when either collection is missing; SaveInternal then counts 0 remaining
                // pallets.
                if (PalletShipmentModel == null || ShipOrderItems == null)
                {
                    return null;
                }

                // Example: lines with 1.2 and 0.5 pallets sum to 1.7, which is rounded up to 2;
                // with 3 already assigned, max(0, 2 - 3) gives 0 remaining.
                var linePallets = (int)Math.Ceiling(ShipOrderItems.Where(x => !x.IsEmptyItem).Sum(x => x.NumberOfPallets ?? 0));
                return new PalletAssignmentState(Math.Max(0, linePallets - PalletShipmentModel.GetAssignedPalletCount()));
            }
        }

        /// <summary>
        /// True when the line's serial numbers are complete: its item tracks serial numbers and as
        /// many serial numbers as units shipped were entered. Such a line needs no further serial or
        /// pallet check; the serial numbers cached for the order are reloaded after the save.
        /// </summary>
        private bool IsValidSerialNumberField(ShipOrderItemModel model, BaseChildControl window, IList<Action> additionalOperations)
        {
            // A line without an item, or whose item is not trackable, goes on to the other checks.
            if (model?.Item?.Trackable != true)
            {
                return false;
            }

            // Zero serial numbers never count as complete, even when the shipped quantity is also
            // 0.
            var serialCount = model.Tags?.Count ?? 0;
            if (serialCount == 0 || serialCount != model.ShippedQty)
            {
                return false;
            }

            // The refresh is queued rather than run, so it happens only if the save succeeds.
            additionalOperations.Add(() => SerialNumbers?.Refresh());
            return true;
        }

        /// <summary>
        /// True when the line's item tracks serial numbers.
        /// </summary>
        private bool HasSerialNumberActive(ShipOrderItemViewModel item)
        {
            // Empty rows never count, whatever their item.
            return !item.IsEmptyItem && item.Model?.Item?.Trackable == true;
        }

        /// <summary>
        /// True when the line has as many serial numbers as units shipped; otherwise the user is
        /// told so.
        /// </summary>
        private bool ValidSerialNumberCount(ShipOrderItemViewModel item, BaseChildControl window)
        {
            // Missing Tags or Qty count as 0. Example: 3 serial numbers for Qty 4 shows the line's
            // name with 3 and 4.
            var serialCount = item.Tags?.Count ?? 0;
            var shipped = item.Qty ?? 0;
            if (serialCount == shipped)
            {
                return true;
            }

            _messageDialog.Show(string.Format(Messages.SerialNumbersCountMismatch, item.Name, serialCount, shipped), MessageType.Warning);
            return false;
        }

        /// <summary>
        /// Asks what to do when lines ship more than is available and may not go negative: Yes
        /// adjusts the inventory so they ship, No or Cancel stops the save. Without such lines
        /// (or, with askUser false, without asking) it answers None or Yes.
        /// </summary>
        private MessageBoxResult ValidateShipOrAdjustmentQties(bool askUser)
        {
            // Lines are excluded when they are empty, already shipped read-only, allowed to go
            // negative, or do not track availability. Example: Qty 10 with 8 available is
            // included.
            var overAvailable = ShipOrderItems.Where(x => !x.IsEmptyItem && !x.IsReadOnlyShipped && !x.CanGoToNegative && !x.NotNeedTrackAvailability
                                                          && (x.Qty ?? 0) > x.ShippingAvailable).ToList();
            if (overAvailable.Count == 0)
            {
                return MessageBoxResult.None;
            }

            return askUser
                ? _messageDialog.Show(Messages.ShipQtyExceedsAvailableAdjust, MessageType.Question, MessageBoxButton.YesNoCancel)
                : MessageBoxResult.Yes;
        }

        /// <summary>
        /// Lets the lines that ship more than is available go negative, so the save adjusts the
        /// inventory for them.
        /// </summary>
        private void ForceAdjustment()
        {
            // This filter is broader than the one in ValidateShipOrAdjustmentQties: it does not
            // exclude lines that do not track availability or that may already go negative.
            foreach (var item in ShipOrderItems.Where(x => !x.IsEmptyItem && !x.IsReadOnlyShipped && (x.Qty ?? 0) > x.ShippingAvailable))
            {
                item.Model.CanGoToNegative = true;
            }
        }

        /// <summary>
        /// Prepares the order's payment board before the save: the register session the
        /// collection is booked to is loaded, and an order that collects an amount on delivery
        /// has its collection assigned by the save.
        /// </summary>
        private async Task SavePaymentBoards()
        {
            // The register data is loaded before the flag is set; an exception here reaches
            // SaveInternal, which shows it and stops the save.
            await GetCashRegisterService().Load();
            _needPaymentBoardCollectionAssignment = !string.IsNullOrWhiteSpace(Model.AmountToCollect);
        }

        /// <summary>
        /// The cash register of the logged user, which tells whether a register session is open.
        /// </summary>
        private OMS.ViewModels.CashRegister.CashDrawerManager GetCashRegisterService() => _cashDrawerManager;

        /// <summary>
        /// True when the tracking number or the actual ship date (what the shipped notice carries)
        /// differs from what was loaded.
        /// </summary>
        private bool IsShippedOutBoundNotificationNumberOrDateChanged()
        {
            // A null tracking number and an empty one compare as equal, so switching between them
            // is not a change.
            return !string.Equals(Model.TrackingNumber ?? string.Empty, Model.OriginalTrackingNumber ?? string.Empty)
                   || Model.ActualShipDate != Model.OriginalActualShipDate;
        }

        /// <summary>
        /// Saves the order through the save given (called with the company's id), taking the lines
        /// and packing from the grid; when the shipped notice changed on a shipped order, the notice
        /// is sent again.
        /// </summary>
        private async Task<bool> Save(BaseChildControl window, ShipOrderModel model, Func<long, Task<long>> save, bool outboundNotificationChanged)
        {
            Wait(true);
            try
            {
                // Lines come from GerOrderItems and packing items from the view model before the
                // save call runs.
                model.ShipOrderItems = GerOrderItems();
                model.PackingItems = PackingItems;
                // The company id is 0 when no company settings are cached.
                var id = await save(_companySettingsProvider.GetCached()?.Id ?? 0);
                // The returned id is written to both the model and the view model, so a new order
                // keeps its id.
                model.Id = Id = id;

                // The shipped notice is sent again only for orders whose status is Shipped.
                if (outboundNotificationChanged && model.ShipOrderStatus == ShipOrderStatus.Shipped)
                {
                    await _shipOrderService.ResendShippedMessage(new List<long> { id });
                }

                NavigationManager.ReloadData(this);
                return true;
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// True when every line given (the shipped and partially shipped ones) is saved, with an id.
        /// </summary>
        private bool CheckForCorrectIds(IList<ShipOrderItemViewModel> items)
        {
            // Lines with a null Model fail the check; an empty list passes.
            return items.All(x => x.Model?.Id.HasValue == true);
        }

        /// <summary>
        /// Prints the order's shipping label file and, unless told not to, its packing slip.
        /// </summary>
        private async Task<bool> PrintLtlLabelsInternal(BaseChildControl window, bool doNotPrintPackingSlip)
        {
            // Without a label file nothing is printed and false is returned.
            if (Model.LabelFileId == null)
            {
                return false;
            }

            await _shipOrderPrintManager.PrintExternalReport(window, new List<long> { Model.LabelFileId.Value });
            if (!doNotPrintPackingSlip)
            {
                await PrintReportInternal(window, false, true);
            }

            return true;
        }

        #endregion

        #region ICommandExecutor
        /// <summary>
        /// Shipping is allowed under exactly the same rules as saving.
        /// </summary>
        private bool CanShip(BaseChildControl window)
        {
            return CanSave(window);
        }

        /// <summary>
        /// Needs both labels and a saved order id.
        /// </summary>
        private bool CanPrintLtlLabels(BaseChildControl window)
        {
            return Model.HasLabels && Model.Id.HasValue;
        }

        private async Task<bool> PrintLtlLabels(BaseChildControl window, bool doNotPrintPackingSlip = false)
        {
            return await PrintLtlLabelsInternal(window, doNotPrintPackingSlip);
        }
        /// <summary>
        /// Each report command starts the save-and-report task without awaiting it. QuickSaveReport
        /// passes true for the second argument, and SaveReportByOrderQty adds a third true
        /// argument.
        /// </summary>
        private void SaveReport(BaseChildControl window)
        {
            SaveReportInternal(window, false).Forget();
        }
        private void SaveReportByOrderQty(BaseChildControl window)
        {
            SaveReportInternal(window, false, true).Forget();
        }
        private void QuickSaveReport(BaseChildControl window)
        {
            SaveReportInternal(window, true).Forget();
        }
        #endregion
    }
}
