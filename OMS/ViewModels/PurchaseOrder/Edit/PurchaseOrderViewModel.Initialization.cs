/*
 * Sets up the purchase order edit screen and handles two later events on it: a customer hold-on
 * approval and changes to the order made in another session. Init brackets its work between
 * AddSuppressedViewModel and ReleaseSuppressedViewModels. Within that bracket it starts the side
 * panels without waiting for them, copies company settings into screen flags, and runs the PO init
 * manager. It then loads brand, category and label lists, and registers hotkeys and messenger
 * handlers. It finishes by clearing IsChanged. HoldOn passes its input to the verification dialog
 * through ViewParams and applies any admin override the dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Hubs;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Modules;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<Domain.Models.PurchaseOrders.PurchaseOrderModel, Domain.Models.PurchaseOrders.PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
        IAddVendorItemsViewModel,
        IContainsMarkerDetailedPanel,
        IInvoiceDetailedPanelParent,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<Domain.Models.PurchaseOrders.PurchaseOrderModel>
    {
        protected override async Task<bool> InitializeInternal()
        {
            // The base initialization finishes before Init starts.
            var result = await base.InitializeInternal();
            // Init is awaited even when the base result is false. Init's only return is true, so
            // the result equals the base result unless Init throws.
            return await Init() && result;
        }

        public async Task<bool> Init()
        {
            // This registration is released at the end of Init, after the settings, selections and
            // messenger registrations are in place.
            _suppressViewModelManager.AddSuppressedViewModel(this);
            await InitEscCommands();

            OrderAllocationPanelViewModel.PrintAllocationInfo.Add(PrintAllocationInfo);
            // These panels load in the background through Forget. Init does not wait for them, and
            // their failures do not stop it.
            PriceHistoryDetailedPanelViewModel.Initialize().Forget();
            VendorLinkedItemsPanelViewModel.Initialize().Forget();
            PurchaseOrderItemWarehousesListViewModel.Initialize().Forget();
            ActionsManagerPanel.Initialize().Forget();
            ItemQuickViewDetailedPanel.Initialize().Forget();

            // Settings are read once here. Changes made to them later do not reach this screen
            // until it is initialized again.
            var settings = await _companySettingsProvider.Get();
            IsVendorPoNumberRequired = settings.PurchaseOrderReferenceNumberRequired;
            LinkItemDescriptionToVendor = settings.LinkItemDescriptionToVendor;
            AutomateLinkingItemDescriptionToVendor = settings.AutomateLinkingItemDescriptionToVendor;
            EmptyItemQtyByDefaultOnPo = settings.EmptyItemQtyByDefaultOnPO;
            AskAboutAutoSaveBeforeEmailAndPrintPurchaseOrder = settings.AskAboutAutoSaveBeforeEmailAndPrintPurchaseOrder;
            
            // UseBrands, UseCategories and UseLabels must be set before the lookups at the end of
            // Init, which branch on them.
            UseBrands = settings.VendorUseBrands;
            RaisePropertyChanged(() => UseBrands, false, true);
            
            UseCategories = settings.VendorUseCategories;
            RaisePropertyChanged(() => UseCategories, false, true);

            UsePallets = settings.VendorUsePallets;
            RaisePropertyChanged(() => UsePallets, false, true);

            DoNotTrackRefNumber = settings.PurchaseOrderDoNotTrackRefNumber;
            RaisePropertyChanged(() => DoNotTrackRefNumber, false, true);

            UseLabels = settings.ShowLabelsForOrder;
            RaisePropertyChanged(() => UseLabels, false, true);

            if (ModulesViewModel != null)
            {
                await ModulesViewModel.InitCoreModules();
                // The "is true" test turns a null module list into false. When ModulesViewModel is
                // null, CanShowChannels keeps its current value.
                CanShowChannels = ModulesViewModel?.EnabledModules?.Where(x => x == ModuleType.MarketplaceListing).Any() is true;
            }

            var areaDictionary = await _dynamicDictionaryService.Get(DynamicDictionaryType.Area);
            // A null dictionary or a null item list makes the lifted comparison false. In that
            // case ShowArea and AreaDictionaryName keep their current values.
            if (areaDictionary?.Items?.Count > 0)
            {
                ShowArea = true;
                AreaDictionaryName = areaDictionary.Name;
            }

            // This is awaited before the tag and attention reason selections below are filled from
            // Model.
            await _purchaseOrderInitManager.InitPo();

            PopulateInlineAssignmentSelections();

            // The channel info, grand total and delivery totals are computed in the background, so
            // they may appear after Init has returned.
            UpdateChannelsInfo().Forget();
            
            InitGrandTotal().Forget();

            // Transaction amounts are hidden for every user whose roles include WarehouseCounter.
            TransactionPanel.HideAmountOnTransactions = _securityManager.CurrentUser.Roles.Contains(UserRoles.WarehouseCounter);
            
            InitDeliveryTotals().Forget();

            CanShowSubtotalTitle = true;
            CanShowSubtotalDescription = true;

            if (UseBrands)
            {
                // The brand list is fetched only when the company setting enables brands.
                // SelectedBrands is validated after Brands is assigned.
                var brands = await _brandService.GetAll();
                Brands = new List<BrandDto>(brands);
                Validate(() => SelectedBrands);
            }
            
            if (UseCategories)
            {
                // Categories are fetched only when the company setting enables them.
                var categories = await _categoryService.GetAllShort(false);
                Categories = new List<NameDescriptionDto>(categories);
            }

            if (UseLabels)
            {
                RefreshLabels().Forget();
            }
            
            ColumnSelector.Refresh();

            // Ctrl+N opens the notes dialog on this screen.
            _hotKeysService.Register(this, OpenNotesDialogCommand, Key.N, ModifierKeys.Control);

            // Both handlers are registered with this view model as the recipient.
            Messenger.Register<IList<WarehouseTransferItemDto>>(EventMessageTypes.PurchaseOrderAddedFromTransferredOrderPurchaseSuggestions, PurchaseOrderStockSuggested, this);
            Messenger.Register<UpdateOrderHubModel>(EventMessageTypes.OrderHasBeenUpdatedOutside, OrderHasBeenUpdatedOutside, this);
                
            _suppressViewModelManager.ReleaseSuppressedViewModels();

            // Clears IsChanged after all the assignments above, so that data loaded during setup
            // does not count as unsaved edits.
            IsChanged = false;
            RaiseRelatedOrderStateChanged();

            return true;
        }

        public async Task<bool> HoldOn()
        {
            // The busy state is set here. Every path that returns, apart from an exception, clears
            // it again.
            Wait(true);

            // The verification dialog reads its input from this entry. A missing hold-on customer
            // id becomes 0 through GetValueOrDefault.
            ViewParams["InputParameter"] = new CustomerAccountVerificationInputModel()
            {
                CustomerId = TransactionPanel.TransactionTransactionsInfo.CustomerHoldOnInfo.Id.GetValueOrDefault(),
                OrderId = Model.Id,
                OrderNumber = Number,
                Type = BusinessObjectType.Order
            };

            var dialog = _navigationExplorer.ShowCustomerAccountVerificationDialog();
            // The hold-on info is fetched again from the server, whatever the dialog result.
            TransactionPanel.TransactionTransactionsInfo.CustomerHoldOnInfo = await _purchaseOrderService.GetCustomerHoldOnInfo(Model.Id.Value);
            
            // A Result of false or null skips the override and still returns true.
            if (dialog.Result == true)
            {
                var outputResult = dialog.GetOutputResult<DialogResult>();
            
                // A confirmed dialog with no output is the only path that returns false.
                if (outputResult == null)
                {
                    Wait(false);
                    
                    return false;
                }
                            
                var holdInfo = outputResult.GetOutputResult<HoldedOrderAdminOverrideInfoDto>();

                // A null hold info means there is nothing to override; the method then returns
                // true without changing anything.
                if (holdInfo != null)
                {
                    // The override is tied to this order's id before it is sent.
                    holdInfo.Id = Model.Id.Value;
                    
                    await _purchaseOrderService.Override(holdInfo);
                    
                    // Other listeners learn that this order's overrides changed.
                    Messenger.Send<long?>(EventMessageTypes.OrderOverridesChanged, Model.Id);
                        
                    // The local status is set directly after the override, without reloading the
                    // order.
                    HoldOnStatus = HoldOnStatus.OnHold;
                    PurchaseOrderStatus = PurchaseOrderStatus.ApprovedByAdmin;
                    RaisePropertiesChanged();
                    UpdateActionsStatuses();
                }
            }

            Wait(false);
            
            return true;
        }

        /// <summary>
        /// Escape on this screen runs the order's escape handling, which closes an open inner
        /// panel (see EscapeHandle).
        /// </summary>
        private Task InitEscCommands()
        {
            _hotKeysService.Register(this, EscapeCommand, Key.Escape);

            // Registration is synchronous; the Task return only lets Init await it.
            return Task.CompletedTask;
        }

        public MireDex.Client.Commands.DelegateCommand EscapeCommand => GetCommand(() => EscapeCommand, () => { EscapeHandle(); });

        /// <summary>
        /// Shows the saved tag and order-level attention reason in the header selections. The
        /// suppress flags mark the assignments as loaded values, so no confirmation dialog opens
        /// and nothing is written back.
        /// </summary>
        private void PopulateInlineAssignmentSelections()
        {
            _suppressTagAssign = true;
            try
            {
                // A null TagId clears the selection. Otherwise the DTO is rebuilt from the tag
                // fields stored on Model.
                SelectedTag = Model.TagId is null
                    ? null
                    : new OMS.Models.Shared.Dictionaries.DocumentTag.DocumentTagDto
                    {
                        Id = Model.TagId,
                        Name = Model.TagName,
                        Color = Model.TagColor,
                        BusinessObjectType = BusinessObjectType.PurchaseOrder
                    };
            }
            finally
            {
                // The flag is reset in finally, so a setter that throws does not leave tag
                // assignment suppressed.
                _suppressTagAssign = false;
            }

            _suppressAttentionNeededReasonAssign = true;
            try
            {
                // This is built the same way as the tag, from the attention reason fields stored
                // on Model.
                SelectedAttentionNeededReason = Model.AttentionNeededReasonId is null
                    ? null
                    : new OMS.Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonListItemDto
                    {
                        Id = Model.AttentionNeededReasonId,
                        Name = Model.AttentionNeededReasonName,
                        Description = Model.AttentionNeededReasonDescription,
                        BusinessObjectType = BusinessObjectType.PurchaseOrder
                    };
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }

        /// <summary>
        /// Another session changed this purchase order: it is reloaded from the server. Messages
        /// for other orders, and a deletion, leave the screen as it is.
        /// </summary>
        private async Task OrderHasBeenUpdatedOutside(UpdateOrderHubModel model)
        {
            // A message for another order or another document type is ignored. For example, an
            // update to order 42 is ignored while Model.Id is 17.
            if (model == null || model.OrderType != BusinessObjectType.PurchaseOrder || model.OrderId != Model.Id)
            {
                return;
            }

            if (model.Action == OrderUpdateAction.Deleted)
            {
                return;
            }

            // Any other action on this order reloads it.
            await RefreshInternal();
        }
    }
}
