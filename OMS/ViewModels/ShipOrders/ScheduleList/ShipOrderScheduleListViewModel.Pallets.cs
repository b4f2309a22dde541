/*
 * Holds the pallet, route, hold-detail and scheduler-appointment actions of the shipping schedule
 * list. Most pallet actions follow one path: they gather the applicable ship-order rows, write
 * their ids, warehouse and customers into the shared ViewParams dictionary, open a dialog through
 * the navigation explorer, and reload the list only when the dialog reports success. Route and
 * print actions instead resolve the selection into action documents and pass them to the
 * web-portal helper or to the print managers. Hold details load in the background, and each
 * response is tied to the most recently requested order id so that late responses are dropped.
 * Appointment mapping turns list rows into scheduler items and caches one item view model per row
 * model.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Navigation;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;
using OMS.UserControls.SaleOrder.Dialogs;
using OMS.UserControls.Ship.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.ShipOrders.List;
using System.Diagnostics.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using OMS.ECommerce.Models;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Dictionaries.Pallet;
using HandlingUnitListItemModel = OMS.Domain.Models.Pallet.PalletListModel;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ShipOrderScheduleListViewModel :
        SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>,
        IListViewModelWithStatuses
    {
        /// <summary>
        /// The incoming model is ignored and the settings are read again from the provider. Each
        /// flag is copied and then raised on its own so bindings update. A reload happens only when
        /// UpdateRoutingDocumentAvailability reports a change.
        /// </summary>
        private async Task CompanySettingsUpdated(CompanySettingsDto model)
        {
            CompanySettingsDto companySettings = await this._companySettingsProvider.Get();
            this.UseBrands = companySettings.CustomerUseBrands;
            this.RaisePropertyChanged((() => this.UseBrands), false, true);
            this.UseCategories = companySettings.CustomerUseCategories;
            this.RaisePropertyChanged((() => this.UseCategories), false, true);
            this.UseLabels = companySettings.ShowLabelsForOrder;
            this.RaisePropertyChanged((() => this.UseLabels), false, true);
            this.ShowCustomerDisplayName = companySettings.ShowCustomerDisplayNameOnOrders;
            this.RaisePropertyChanged((() => this.ShowCustomerDisplayName), false, true);
            this.SupportVendorPickupFlow = companySettings.SaleOrderSupportVendorPickupFlow;
            this.RaisePropertyChanged((() => this.SupportVendorPickupFlow), false, true);
            if (this.UpdateRoutingDocumentAvailability(companySettings))
            {
                await this.RefreshData();
            }
        }

        /// <summary>
        /// The deleted invoice id is not used. Any deletion starts a fire-and-forget reload through
        /// the base class.
        /// </summary>
        private void InvoiceDeleted(long id)
        {
            base.RefreshData().Forget();
        }

        /// <summary>
        /// Returns false for an empty selection. It also returns false when rows come from
        /// different warehouses, and in that case it shows a warning. Because of the dialog,
        /// calling it has a visible side effect, so it is used as a gate on execution rather than
        /// as a command predicate.
        /// </summary>
        private bool CanAssignPallet()
        {
            List<ShipOrderScheduleListItemModel> applicableShipOrderModels = this.GetApplicableShipOrderModels();
            if (applicableShipOrderModels.Count == 0)
                return false;
            long? firstWarehouseId = applicableShipOrderModels.FirstOrDefault<ShipOrderScheduleListItemModel>()?.WarehouseId;
            if (applicableShipOrderModels.Any<ShipOrderScheduleListItemModel>((Func<ShipOrderScheduleListItemModel, bool>) (x =>
            {
                long? warehouseId = x.WarehouseId;
                // Two warehouse ids match only when both value and HasValue agree, so null and 0
                // count as different. For example, rows with 5, 5 and null fail: the null row
                // gives 0 versus 5. Rows that are all null pass.
                return !(warehouseId.GetValueOrDefault() == firstWarehouseId.GetValueOrDefault() & warehouseId.HasValue == firstWarehouseId.HasValue);
            })))
            {
                this._messageDialog.Show(OMS.Resources.Dictionary.CannotAddPalletToDifferentStores, MessageType.Warning, MessageBoxButton.OK, new MessageBoxResult?());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the same warehouse check as single assignment, then opens the bulk dialog with the
        /// order names, the shared warehouse and the customer ids. The list reloads only when the
        /// dialog returns true.
        /// </summary>
        private async Task<bool> BulkAssignPalletAsync()
        {
            if (!this.CanAssignPallet())
                return false;
            List<ShipOrderScheduleListItemModel> orders = this.GetApplicableShipOrderModels();
            // Taking the first row's warehouse is sound here because CanAssignPallet has just
            // confirmed that every row shares it.
            long? warehouseId = orders.FirstOrDefault<ShipOrderScheduleListItemModel>()?.WarehouseId;
            // Rows without a customer id are skipped. The list is not deduplicated, so a customer
            // appears once for each of its orders.
            List<long> customerIds = orders.Where<ShipOrderScheduleListItemModel>((Func<ShipOrderScheduleListItemModel, bool>) (x => x.Customer != null && x.Customer.Id.HasValue)).Select<ShipOrderScheduleListItemModel, long>((Func<ShipOrderScheduleListItemModel, long>) (x => ((BaseDto) x.Customer).Id.Value)).ToList<long>();
            List<NameDto> shipOrderModels = orders.Where<ShipOrderScheduleListItemModel>((Func<ShipOrderScheduleListItemModel, bool>) (x =>
            {
                long? id = x.Id;
                return id.HasValue;
            })).Select<ShipOrderScheduleListItemModel, NameDto>((Func<ShipOrderScheduleListItemModel, NameDto>) (x => x.ShipOrder)).ToList<NameDto>();
            this.ViewParams["Ids"] = (object) (IList<NameDto>) shipOrderModels;
            this.ViewParams["Warehouse"] = (object) warehouseId;
            this.ViewParams["CustomerId"] = (object) (IList<long>) customerIds;
            this.ViewParams["IsShipped"] = (object) false;
            bool assignResult = false;
            CompanySettingsDto currentSettings = await this._companySettingsProvider.Get();
            // The dialog title comes from the terms for the company's outbound handling unit type,
            // read fresh from the provider.
            DialogResult result = this._navigationExplorer.ShowBulkAssignPalletDialog(OutboundHandlingUnitTerms.For(currentSettings.OutboundHandlingUnitType).BulkAssignTitle);
            if (result is not null)
            {
                // A null dialog result, or an output that is not a bool, counts as not assigned.
                assignResult = result.HasOutputResult<bool>() && result.GetOutputResult<bool>();
            }
            if (assignResult)
                await RefreshData();
            return assignResult;
        }

        /// <summary>
        /// Only checks that applicable rows exist. The warehouse check runs when the command
        /// executes.
        /// </summary>
        private bool CanBulkAssignPallet() => this.HasApplicableShipOrders();

        private void OpenRoute(long? shippingRouteId)
        {
            // A row without a route does nothing.
            if (shippingRouteId is null)
                return;
            this._webPortalNavigationHelper.OpenRoute(shippingRouteId.Value);
        }

        /// <summary>
        /// Builds a route connection from the selection. Null rows are dropped, held ship orders
        /// are optionally excluded after a confirmation, rows that already have a route need a
        /// second confirmation, and the remaining action documents are opened in the web portal.
        /// Cancelling either dialog stops the whole action.
        /// </summary>
        private async Task ConnectRoute()
        {
            List<ShipOrderScheduleListItemModel> validModels = GetSelectedModelsInternal().Where(x => x is not null).ToList();
            List<IdTypeModel> actionDocuments;
            (List<ShipOrderScheduleListItemModel> readyOrderModels, List<ShipOrderScheduleListItemModel> heldOrderModels) = await PartitionRouteAddAsync(validModels.Where(x => x.IsShipOrderRow).ToList());
            if (heldOrderModels.Any())
            {
                DialogControl<bool> heldRouteDialog = new DialogControl<bool>(typeof(CreditHoldRouteDialog));
                ViewParams["InputModel"] = heldOrderModels;
                // The hold dialog receives the held rows and the number of rows that can still be
                // routed.
                ViewParams["InputParameter"] = readyOrderModels.Count;
                if (!await heldRouteDialog.ShowDialog())
                    return;
                // Keeps every non-ship-order row plus the ship orders that were found ready.
                validModels = validModels.Where(x => !x.IsShipOrderRow || readyOrderModels.Contains(x)).ToList();
            }
            // The connect dialog is shown only if at least one remaining row already has a
            // shipping route.
            if (validModels.Any(x => x.ShippingRouteId is not null))
            {
                DialogControl<bool> confirmeDialogControl = new DialogControl<bool>(typeof(ConnectShippingRouteDialog));
                ViewParams["InputModel"] = validModels;
                if (!await confirmeDialogControl.ShowDialog())
                    return;
            }
            // Documents are resolved from the shared selection, not from validModels. Held ship
            // orders therefore have to be removed again by id below.
            actionDocuments = await ResolveSharedActionDocumentsAsync();
            if (heldOrderModels.Any())
            {
                var heldShipOrderIds = heldOrderModels.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
                // Only ship-order documents whose id belongs to a held row are dropped. Documents
                // of other types are kept.
                actionDocuments = actionDocuments.Where(x => x.BusinessObjectType != BusinessObjectType.ShipOrder || !heldShipOrderIds.Contains(x.Id)).ToList();
            }
            // If nothing remains, the portal is not opened.
            if (actionDocuments.Any())
                _webPortalNavigationHelper.OpenConnectRoute(actionDocuments);
        }

        /// <summary>
        /// Splits rows into ready and held by loading their sale orders in one bulk call keyed by
        /// ship-order id. The service is not called when no row has an id. Input order is preserved
        /// in both lists. For example, row 10 matching an OnHold sale order and row 11 with no
        /// match give held [10] and ready [11].
        /// </summary>
        private async Task<(List<ShipOrderScheduleListItemModel> ReadyOrders, List<ShipOrderScheduleListItemModel> HeldOrders)> PartitionRouteAddAsync(IList<ShipOrderScheduleListItemModel> orders)
        {
            List<ShipOrderScheduleListItemModel> ship = new List<ShipOrderScheduleListItemModel>();
            List<ShipOrderScheduleListItemModel> held = new List<ShipOrderScheduleListItemModel>();
            IList<long> ids = orders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            List<SaleOrderListResultDto> saleOrderList = ids.Any() ? await _saleOrderService.LoadBulkList(ids) : new List<SaleOrderListResultDto>();
            foreach (ShipOrderScheduleListItemModel order in orders)
            {
                // A row with no matching sale order, including a row with a null id, gets an empty
                // DTO and so counts as ready.
                SaleOrderListResultDto lookup = saleOrderList.FirstOrDefault(so => so.ShipOrderId == order.Id) ?? new SaleOrderListResultDto();
                // Either the hold status or the separate on-hold flag is enough to hold a row.
                bool blocked = lookup.HoldOnStatus == HoldOnStatus.OnHold || lookup.IsOnHoldFlag;
                if (blocked) held.Add(order);
                else ship.Add(order);
            }
            return (ship, held);
        }

        private void SendToBulkPurchasing()
        {
            List<long> applicableShipOrderIds = GetApplicableShipOrderIds();
            // Does nothing when no applicable ship order has an id.
            if (!applicableShipOrderIds.Any())
                return;
            _webPortalNavigationHelper.OpenBulkPurchasing(applicableShipOrderIds);
        }

        /// <summary>
        /// Checked the same way as bulk assignment. It passes raw ids plus short summaries instead
        /// of NameDto entries.
        /// </summary>
        private async Task AssignPalletAsync()
        {
            if (!CanAssignPallet())
                return;
            List<ShipOrderScheduleListItemModel> orders = GetApplicableShipOrderModels();
            // The assign-pallet dialog reads the warehouse, the order ids and the order summaries
            // from these ViewParams when it opens; on save it assigns every pallet chosen in it to
            // every one of the orders and closes with a true result.
            ViewParams["Warehouse"] = orders.FirstOrDefault()?.WarehouseId;
            ViewParams["Ids"] = (IList<long>) orders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            ViewParams["ShipOrders"] = (IList<ShipOrderShortModel>) orders.Select(x => new ShipOrderShortModel
            {
                Id = x.Id,
                ShipOrder = x.ShipOrder,
                SourceOrder = x.SourceOrder,
                CustomerName = x.CustomerDisplayName,
                WarehouseId = x.WarehouseId.GetValueOrDefault(),
                WarehouseName = x.WarehouseName
            }).ToList();
            DialogResult dialogResult = _navigationExplorer.ShowAssignPalletDialog();
            // Only a dialog closed with a true result has assigned pallets, and only then is the
            // list reloaded.
            if (dialogResult is not null && dialogResult.HasOutputResult<bool>() && dialogResult.GetOutputResult<bool>())
                await RefreshData();
        }

        private void OpenSearchOrder()
        {
            // Only the order type is set for the search dialog, and its result is not used.
            this.ViewParams["OrderType"] = (object) BusinessObjectType.ShipOrder;
            this._navigationExplorer.ShowSearchOrderDialog();
        }

        private async Task ShipByPalletAsync()
        {
            // No ViewParams are set for this dialog. The list reloads only when the output is a
            // boxed true.
            object outputResult = this._navigationExplorer.ShowShipByPalletDialog().OutputResult;
            if (!(outputResult is bool shipped && shipped))
                return;
            await RefreshData();
        }

        /// <summary>
        /// Opens the generate-pallet dialog and, if a pallet comes back, continues into bulk
        /// assignment for the same rows. Unlike the assign actions, it runs no
        /// warehouse-consistency check, so the warehouse is taken from the first row.
        /// </summary>
        private async Task GeneratePalletAsync()
        {
            List<ShipOrderScheduleListItemModel> shipOrderModels = GetApplicableShipOrderModels();
            // The pallet is generated first in the pallet dialog, which reads the selected orders'
            // numbers from ViewParams; only a dialog that hands back the new pallet goes on to the
            // bulk assignment.
            ViewParams["ShipOrderNumbers"] = (IList<NameDto>) shipOrderModels.Where(x => x.Id is not null).Select(x => new NameDto { Id = x.Id, Name = x.ShipOrder?.Name }).ToList();
            // The id entry is cleared and the input flag set before the generate dialog opens,
            // because that dialog reads both from ViewParams.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = true;
            ViewParams["IsOutboundHandlingUnitContext"] = true;
            DialogResult generateResult;
            try
            {
                generateResult = _navigationExplorer.ShowGeneratePalletDialog();
            }
            finally
            {
                // Reset in finally so a later dialog reading the same ViewParams does not inherit
                // the outbound context.
                ViewParams["IsOutboundHandlingUnitContext"] = false;
            }
            if (generateResult?.OutputResult is not PalletDto)
                return;
            long? warehouseId = shipOrderModels.FirstOrDefault()?.WarehouseId;
            // Null customers and customers without an id are skipped. Duplicates are removed here.
            List<long> customerIds = shipOrderModels.Select(o => o.Customer).Where(o => o?.Id != null).Select(c => c.Id.Value).Distinct().ToList();
            // These entries also carry the customer display name as ExtendedName, which bulk
            // assignment from BulkAssignPalletAsync does not set.
            ViewParams["Ids"] = shipOrderModels.Where(x => x.Id is not null).Select(x => new NameDto { Id = x.Id, Name = x.ShipOrder?.Name, ExtendedName = x.CustomerDisplayName }).ToList();
            ViewParams["Warehouse"] = warehouseId;
            ViewParams["CustomerId"] = customerIds;
            ViewParams["IsShipped"] = false;
            CompanySettingsDto currentSettings = await this._companySettingsProvider.Get();
            DialogResult dialogResult = this._navigationExplorer.ShowBulkAssignPalletDialog(OutboundHandlingUnitTerms.For(currentSettings.OutboundHandlingUnitType).BulkAssignTitle);
            // Success here means a non-empty list of handling units in the output, not a bool
            // result. A null result or any other output type skips the reload.
            List<HandlingUnitListItemModel> handlingUnits = dialogResult is null ? null : dialogResult.OutputResult as List<HandlingUnitListItemModel>;
            if (handlingUnits != null && handlingUnits.Any())
            {
                await this.RefreshData();
            }
        }

        private bool CanGeneratePallet() => this.HasApplicableShipOrders();

        private List<ShipOrderScheduleListItemModel> GetSelectedOrderModels()
        {
            // When the selection may include routing documents, no ship-order rows are returned at
            // all.
            if (this.SelectionMayContainRoutingDocuments)
                return new List<ShipOrderScheduleListItemModel>();
            return this.GetApplicableShipOrderModels();
        }

        /// <summary>
        /// The scheduler view counts selected appointments. Every other view counts items whose
        /// Selected flag is set.
        /// </summary>
        private bool HasAnySelectedRows() => this.SelectedListContentViewType == ListContentViewType.Scheduler ? this.SelectedAppointments != null && this.SelectedAppointments.Any<ShipOrderScheduleListAppointmentModel>() : this.Items.Any<ShipOrderScheduleListItemViewModel>((Func<ShipOrderScheduleListItemViewModel, bool>) (x => x.Selected));

        /// <summary>
        /// True only for a non-empty selection that cannot contain routing documents.
        /// </summary>
        private bool IsAnyItemSelected() => this.HasAnySelectedRows() && !this.SelectionMayContainRoutingDocuments;

        /// <summary>
        /// Records the requested order id before starting the load so LoadHoldDetail can recognise
        /// stale responses. It also clears the previous detail and error, then opens the card in a
        /// loading state. The load is fire-and-forget.
        /// </summary>
        private void ShowHoldDetail(long saleOrderId, ShipOrderScheduleListItemModel row)
        {
            this._holdDetailOrderId = saleOrderId;
            this._holdRow = row;
            this.HoldDetail = (OrderHoldDetailDto) null;
            this.HoldDetailError = false;
            this.HoldDetailLoading = true;
            this.IsHoldCardOpen = true;
            this.LoadHoldDetail(saleOrderId).Forget();
        }

        public void CloseHoldCard() => this.IsHoldCardOpen = false;

        /// <summary>
        /// If the user opens order A and then B, and A's response arrives after B was requested,
        /// the id check discards A's detail. The finally block then leaves B's loading state
        /// untouched. For the current id, the error flag is set whenever no detail is present after
        /// the call, including when the service throws.
        /// </summary>
        private async Task LoadHoldDetail(long id)
        {
            try
            {
                OrderHoldDetailDto detail = await this._saleOrderService.LoadHoldDetail(id);
                if (this._holdDetailOrderId != id)
                    return;
                this.HoldDetail = detail;
            }
            finally
            {
                if (this._holdDetailOrderId == id)
                {
                    this.HoldDetailError = this.HoldDetail == null;
                    this.HoldDetailLoading = false;
                }
            }
        }

        /// <summary>
        /// Trucking text joins zone, truck and driver with slashes. For example, zone North, truck
        /// T1 and driver Ann give North/T1/Ann. Zone only gives North, and truck only gives T1.
        /// </summary>
        private ShipOrderScheduleListAppointmentModel MapAppointment(ShipOrderScheduleListItemModel item)
        {
            string zoneInfo = item.ShippingZoneName;
            if (!string.IsNullOrEmpty(zoneInfo) && (!string.IsNullOrEmpty(item.Truck?.Name) || !string.IsNullOrEmpty(item.Driver?.Name)))
                zoneInfo += "/";
            string shortName = zoneInfo + item.Truck?.Name;
            if (!string.IsNullOrEmpty(shortName) && !string.IsNullOrEmpty(item.Driver?.Name))
                shortName += "/";
            string truckingDetails = shortName + item.Driver?.Name;
            return new ShipOrderScheduleListAppointmentModel
            {
                Id = item.IsShipOrderRow ? (item.ShipOrder?.Id).GetValueOrDefault() : -(++_routingAppointmentSequence),
                AllDay = true,
                ResourceId = 1,
                CategoryId = 0,
                StartTime = item.ShippingScheduleDate ?? item.ShipDate ?? DateTime.Now,
                EndTime = item.ShippingScheduleDate ?? item.ShipDate ?? DateTime.Now,
                SourceOrder = item.SourceOrder,
                SourceOrderName = item.SourceOrder?.Name,
                CustomerId = item.Customer?.Id,
                CustomerName = item.Customer?.Name,
                CustomerDisplayName = item.CustomerDisplayName,
                ShipOrder = item.ShipOrder,
                ShipOrderName = item.ShipOrder,
                InvoiceTotal = item.InvoiceTotal,
                AllInvoices = item.AllInvoices,
                ShippingRouteId = item.ShippingRouteId,
                TruckingInfo = truckingDetails,
                IsReadyToShip = (item.ShipOrderStatus == ShipOrderStatus.ReadyToShip),
                IsReadyToPick = (item.PickedStatus == PickedStatus.ReadyToPick),
                IsOnHold = (item.HoldOnStatus == HoldOnStatus.OnHold),
                Date = (item.ShippingScheduleDate ?? item.ShipDate),
                Model = item
            };
        }

        /// <summary>
        /// Returns null when the appointment or its row model is missing. Otherwise it returns the
        /// view model cached for that row model, or resolves, initializes and caches a new one.
        /// Initialize is not awaited, so a freshly returned view model may still be initializing.
        /// </summary>
        public ShipOrderScheduleListItemViewModel GetAppointmentItemViewModel(ShipOrderScheduleListAppointmentModel appointment)
        {
            ShipOrderScheduleListItemModel model = appointment?.Model;
            if (model is null)
                return (ShipOrderScheduleListItemViewModel) null;
            ShipOrderScheduleListItemViewModel viewModel;
            if (this._appointmentItemViewModels.TryGetValue(model, out viewModel))
                return viewModel;
            ShipOrderScheduleListItemViewModel itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderScheduleListItemViewModel>();
            itemViewModel.Model = model;
            itemViewModel.Id = model.Id;
            itemViewModel.ParentViewModel = this;
            itemViewModel.Initialize().Forget();
            // The hold reason flags are turned into display text here because this view model is
            // built outside the normal item pipeline.
            itemViewModel.HoldOnReasonStr = model.HoldOnReason.GetEnumFlagDescription<OrderHoldOnReason>();
            this._appointmentItemViewModels[model] = itemViewModel;
            return itemViewModel;
        }

        /// <summary>
        /// Picks the first bucket whose tab is visible, in a fixed priority. Unscheduled and All
        /// apply only to receivers, and HoldOrder only to shipping supervisors. If no tab matches,
        /// it falls back to Scheduled even when that tab is hidden.
        /// </summary>
        private void SetDefaultBucket()
        {
            if (this._securityManager.CurrentUser.Roles.Contains(UserRoles.Receiver)
                && this._formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.UnscheduledTab?.DisplayOnUi == true)
                this._selectedBucket = ShipOrderSchedulingBucket.UnScheduled;
            else if (this._formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.ScheduledTab?.DisplayOnUi == true)
                this._selectedBucket = ShipOrderSchedulingBucket.Scheduled;
            else if (this._formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.InTransitTab?.DisplayOnUi == true)
                this._selectedBucket = ShipOrderSchedulingBucket.InTransit;
            else if (this._securityManager.CurrentUser.Roles.Contains(UserRoles.Receiver)
                && this._formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.AllTab?.DisplayOnUi == true)
                this._selectedBucket = ShipOrderSchedulingBucket.All;
            else if (this._securityManager.CurrentUser.Roles.Contains(UserRoles.ShippingSupervisor)
                && this._formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.HoldTab?.DisplayOnUi == true)
                this._selectedBucket = ShipOrderSchedulingBucket.HoldOrder;
            else if (this._formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.ShippedTab?.DisplayOnUi == true)
                this._selectedBucket = ShipOrderSchedulingBucket.Shipped;
            else if (this._formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.ClosedTab?.DisplayOnUi == true)
                this._selectedBucket = ShipOrderSchedulingBucket.Closed;
            else if (this._formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.AttentionTab?.DisplayOnUi == true)
                this._selectedBucket = ShipOrderSchedulingBucket.Attention;
            else
                this._selectedBucket = ShipOrderSchedulingBucket.Scheduled;
        }

        /// <summary>
        /// Prints the documents of the selection: the ship orders' documents (packing slips, bills
        /// of lading and labels as the printer settings say) and then the routing documents.
        /// </summary>
        private async Task PrintDocumentsAsync(BaseChildControl window)
        {
            // Documents are resolved once and then split by type. Ship-order ids are deduplicated
            // and printed first, and only when there are any. The routing-document call always
            // runs, even with an empty list.
            var documents = await ResolveSharedActionDocumentsAsync();
            var shipOrderIds = documents.Where(x => x.BusinessObjectType == BusinessObjectType.ShipOrder)
                .Select(x => x.Id)
                .Distinct()
                .ToList();
            if (shipOrderIds.Count > 0)
            {
                await _shipOrderPrintManager.PrintShipOrderDocuments(window, shipOrderIds);
            }

            await _scheduleDocumentPrintDispatcher.PrintRoutingDocumentsAsync(window,
                documents.Where(x => x.BusinessObjectType != BusinessObjectType.ShipOrder).ToList());
        }

        public DelegateCommand PrintDocumentsCommand => this.GetCommand<DelegateCommand, BaseChildControl>((Expression<Func<DelegateCommand>>) (() => this.PrintDocumentsCommand), (Action<BaseChildControl>) (window =>
        {
            // Printing runs fire-and-forget, so the command returns before the printing finishes.
            this.PrintDocumentsAsync(window).Forget();
        }), new Func<BaseChildControl, bool>(this.CanPrintDocuments));

        /// <summary>
        /// The report commands use the packing-slip predicate, while the pallet command uses the
        /// report predicate.
        /// </summary>
        public DelegateCommand PrintReportCommand => this.GetCommand<DelegateCommand, BaseChildControl>((Expression<Func<DelegateCommand>>) (() => this.PrintReportCommand), new Action<BaseChildControl>(this.PrintReport), new Func<BaseChildControl, bool>(this.CanPrintPackingSlip));

        public DelegateCommand PrintReportByOrderQtyCommand => this.GetCommand<DelegateCommand, BaseChildControl>((Expression<Func<DelegateCommand>>) (() => this.PrintReportByOrderQtyCommand), new Action<BaseChildControl>(this.PrintReportByOrderQty), new Func<BaseChildControl, bool>(this.CanPrintPackingSlip));

        public DelegateCommand PrintPalletCommand => this.GetCommand<DelegateCommand, BaseChildControl>((Expression<Func<DelegateCommand>>) (() => this.PrintPalletCommand), new Action<BaseChildControl>(this.PrintPallet), new Func<BaseChildControl, bool>(this.CanPrintReport));
    }
}
