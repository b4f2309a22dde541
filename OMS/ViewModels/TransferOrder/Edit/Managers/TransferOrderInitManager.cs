/*
 * Prepares a transfer order edit view model for display, either by loading an existing order by Id
 * or by creating a new one from input models, with warehouse defaults chosen by user role. It then
 * applies company settings, sets up the transaction panel, wraps each order item in its own view
 * model, pads the grid with blank rows and wires filtering, attachments and totals. Some
 * sub-initializations are awaited in turn, while attachments and delivery totals are started
 * without waiting. A failure is logged and either reported as false or rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Enums;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.TransferOrder.Edit.Managers
{
    public class TransferOrderInitManager : BaseViewModelManager<TransferOrderEditViewModel>
    {
        #region Fields

        private readonly LoggerFactory _logger;
        private readonly TransferOrderService _transferRequestService;
        private readonly OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;
        private readonly WarehouseService _warehouseService;
        private readonly OMS.Core.Base.Security.SecurityManager _securityManager;

        #endregion Fields

        #region Constructors

        public TransferOrderInitManager(LoggerFactory logger, TransferOrderService transferRequestService, OMS.Core.Providers.CompanySettingsProvider companySettingsProvider, WarehouseService warehouseService, OMS.Core.Base.Security.SecurityManager securityManager)
        {
            _logger = logger;
            _transferRequestService = transferRequestService;
            _companySettingsProvider = companySettingsProvider;
            _warehouseService = warehouseService;
            _securityManager = securityManager;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns false when initialization fails. Errors are logged and swallowed unless the view
        /// model was already initialized, in which case they are rethrown.
        /// </summary>
        public async Task<bool> Init(TransferOrderEditViewModel viewModel)
        {
            try
            {
                SetViewModel(viewModel);
                // Settings are read once up front and applied after the load/new branch, so both
                // paths get the same flags.
                var settings = await _companySettingsProvider.Get();

                if (viewModel.Id.HasValue)
                {
                    viewModel.Model = await _transferRequestService.Load(viewModel.Id.Value);
                }
                else
                {
                    if (viewModel.InitNewTransferOrderInputModel != null)
                    {
                        // A single input model takes priority over the bulk list when both are
                        // present.
                        viewModel.Model = await _transferRequestService.InitNew(viewModel.InitNewTransferOrderInputModel);
                    }
                    else if (viewModel.InitNewTransferOrderByMultipleItemsInputModel?.Count > 0)
                    {
                        viewModel.Model = await _transferRequestService.InitNewBulkItems(viewModel.InitNewTransferOrderByMultipleItemsInputModel);
                    }
                    else
                    {
                        // With no input model at all, only the request date is set here.
                        viewModel.RequestDate = DateTime.Now;
                    }
                    // Only plant managers get a default destination warehouse; for others
                    // WarehouseTo stays as set on the view model.
                    if (_securityManager.CurrentUser.Roles.Contains(UserRoles.PlantManager))
                    {
                        viewModel.WarehouseTo = await _warehouseService.GetDefaultByUser();
                    }
                    // The destination's own default source warehouse wins; otherwise the general
                    // transfer default is used.
                    if (viewModel.WarehouseTo?.DefaultWarehouseTransferFrom != null)
                    {
                        viewModel.WarehouseFrom = viewModel.WarehouseTo.DefaultWarehouseTransferFrom;
                    }
                    else
                    {
                        viewModel.WarehouseFrom = await _warehouseService.GetDefaultForTransfers();
                    }

                    viewModel.IsNew = true;
                    // Keeps any notes already present and only supplies an empty list when there
                    // are none.
                    viewModel.Notes ??= [];
                }
                // A new order has no number yet, so the display name of the TransferOrder business
                // object type is used as the title.
                string title = string.IsNullOrWhiteSpace(viewModel.Number)
                    ? EnumExtensions.GetEnumName(BusinessObjectType.TransferOrder)
                    : viewModel.Number;
                viewModel.ChangeTitle(title);
                viewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated = settings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
                // Either the vendor or the customer setting is enough to turn cartons on; pallets
                // follow the same rule.
                viewModel.UseCartons = settings.VendorUseCartons || settings.CustomerUseCases;
                viewModel.UsePallets = settings.VendorUsePallets || settings.CustomerUsePallets;
                viewModel.AutomaticallyRoundUpQty = settings.AutomaticallyRoundUpQty;
                viewModel.TransactionPanel = DependencyLocatorBase.DependencyContainer.Resolve<TransactionPanelViewModel>();
                viewModel.TransactionPanel.ParentViewModel = viewModel;
                // An unsaved order has no Id, so the panel's ParentId is left unset.
                if (viewModel.Model.Id.HasValue)
                {
                    viewModel.TransactionPanel.ParentId = (long)viewModel.Model.Id;
                }
                viewModel.TransactionPanel.PageType = PageType.TransferOrder;
                // The handler is added before Initialize is awaited, so it is in place during that
                // call.
                viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
                await viewModel.TransactionPanel.Initialize();

                if (viewModel.Model.Items != null)
                {
                    List<TransferOrderItemViewModel> items = [];
                    foreach (var item in viewModel.Model.Items)
                    {
                        TransferOrderItemViewModel vm = DependencyLocatorBase.Resolve<TransferOrderItemViewModel>();
                        vm.ParentViewModel = viewModel;
                        vm.Model = item;
                        // The loaded quantity is kept as OriginalQty before any edits are made.
                        vm.OriginalQty = vm.Qty;
                        vm.IsEmptyItem = false;
                        await vm.Initialize();
                        vm.UpdateStatus();
                        items.Add(vm);
                    }
                    viewModel.OrderItems = new(items);
                }

                // The warehouse can change only while the order is Open and no item is linked to a
                // request id.
                viewModel.CanChangeWarehouse = !viewModel.OrderItems
                    .Where(x => x.Model.RequestIds != null)
                    .SelectMany(x => x.Model.RequestIds).Any()
                    && viewModel.Status == TransferOrderStatus.Open;

                // With no destination warehouse chosen, the rule above is overridden and changing
                // is always allowed.
                if (viewModel.WarehouseTo == null)
                {
                    viewModel.CanChangeWarehouse = true;
                }

                // Pads the grid to 35 rows but always adds at least one blank row: 10 items give
                // 25 blank rows, 40 items give 1.
                int emptyItemsCount = Math.Max(35 - viewModel.OrderItems.Count, 1);
                List<TransferOrderItemViewModel> emptyItems = [];
                for (int i = 0; i < emptyItemsCount; i++)
                {
                    TransferOrderItemViewModel vm = DependencyLocatorBase.Resolve<TransferOrderItemViewModel>();
                    vm.IsEmptyItem = true;
                    vm.ParentViewModel = viewModel;
                    await vm.Initialize();
                    emptyItems.Add(vm);
                }
                viewModel.OrderItems.AddRange(emptyItems);
                // The filter is attached to the default collection view of OrderItems, which is
                // the view the grid binds to.
                viewModel.ItemsView = CollectionViewSource.GetDefaultView(viewModel.OrderItems);
                viewModel.ItemsView.Filter = viewModel.Filter;
                viewModel.CheckHasUom();

                viewModel.HasShippedQty = viewModel.OrderItems.Any(x => x.ShippedQty > 0);
                viewModel.HasReceivedQty = viewModel.OrderItems.Any(x => x.ReceivedQty > 0);

                viewModel.AttachFilesList.StorageSourceType = StorageSourceType.TransferOrder;
                viewModel.AttachFilesList.SourceId = viewModel.Id;
                // Attachments load in the background and do not delay the return value.
                viewModel.AttachFilesList.Initialize().Forget();

                viewModel.ColumnSelector.Refresh();
                viewModel.UpdateSubStatus();
                viewModel.UpdateOrderItemStatuses();
                viewModel.UpdateTotal();
                // The busy state is cleared before the search flag and delivery totals below are
                // set.
                viewModel.Wait(false);

                // Item search is disabled once the order is Shipped or Received.
                viewModel.CanSearchItems = viewModel.Status != TransferOrderStatus.Shipped && viewModel.Status != TransferOrderStatus.Received;
                viewModel.InitDeliveryTotals().Forget();

                return true;
            }
            catch (Exception ex)
            {
                _logger.Logger.Error(ex);
                // Null-conditional so that a null argument does not cause a second exception
                // inside the handler.
                viewModel?.Wait(false);
                if (viewModel?.IsInitialized ?? false)
                {
                    throw;
                }
            }
            return false;
        }

        /// <summary>
        /// An async void event handler, so an exception thrown after its await does not flow back
        /// to Init.
        /// </summary>
        private async void TransactionPanel_Initialized(object sender, EventArgs e)
        {
            if (sender is TransactionPanelViewModel transactionViewModel && transactionViewModel.ParentViewModel is TransferOrderEditViewModel viewModel)
            {
                await viewModel.TransactionPanel.RefreshDataAsync(true);
                // The order number is copied to the panel only after the refresh has completed.
                transactionViewModel.OrderInfo.ItemName = viewModel.Model.Number;
            }
        }

        #endregion Methods
    }
}
