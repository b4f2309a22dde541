/*
 * Holds the purchase-order editor's commands, bindable settings and child panel view models, plus
 * marking and clearing the attention-needed state of single lines. Each command is built through
 * GetCommand or GetAsyncCommand, which get the command's own property expression and the handler
 * method on this class to run. Properties backed by SetProperty notify the view when they change,
 * while plain auto-properties only hold values that other code reads. Marking or clearing a line's
 * attention state calls the tag and attention controller first, then sends PurchaseOrderChanged
 * with this order's id, and then reloads the order through RefreshInternal.
 */
using MireDex.Client.Commands;
using Flurl.Http;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Core.Base;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.LandedCost;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Domain.Models.VendorItems;
using OMS.Managers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Workspace.Project;
using OMS.Reports.Client;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;

using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Core.SuggestStock;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Notes;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.PurchaseOrder.Edit.Panels.LinkToClt;
using OMS.ViewModels.PurchaseOrder.Edit.RequestsList;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel,
        IBaseViewModel, ISyncEntityViewModel, IIdModel, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        #region Commands

        /// <summary>
        /// The view supplies a SearchFilterModel, which goes straight to SearchWarehouses; the
        /// lambda that points back at this property gives the helper the command's own name.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

        /// <summary>
        /// The string parameter is the text the user typed, and it is passed to AddNewWarehouse.
        /// </summary>
        public DelegateCommand AddNewWarehouseCommand =>
            GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse);

        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermsByNameCommand, SearchPaymentTermsByName);

        /// <summary>
        /// Clearing sets SearchQuery to null, not to an empty string.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => SearchQuery = null);

        public DelegateCommand ShowCurrencyCommand => GetCommand(() => ShowCurrencyCommand, ShowCurrency);

        /// <summary>
        /// CanShowLinkToClt decides whether the link-to-CLT panel can be opened.
        /// </summary>
        public DelegateCommand ShowLinkToCltCommand => GetCommand(() => ShowLinkToCltCommand, ShowLinkToClt, CanShowLinkToClt);

        public DelegateCommand ShowLandedCostInfoDetailedPanelCommand =>
            GetCommand<DelegateCommand, PurchaseOrderItemViewModel>(() => ShowLandedCostInfoDetailedPanelCommand,
                ShowLandedCostInfoDetailedPanel);

        public DelegateCommand OpenChannelInfoCommand => GetCommand<DelegateCommand, PurchaseOrderItemViewModel>(() => OpenChannelInfoCommand, OpenChannelInfo);

        public DelegateCommand OpenNotesDialogCommand => GetCommand(() => OpenNotesDialogCommand, OpenNotesDialog);

        /// <summary>
        /// NotesCount has no backing field and is computed from Notes, so the view reads it again
        /// only when a notification is raised for it; this command raises that notification.
        /// </summary>
        public DelegateCommand UpdateNotesCountCommand => GetCommand(() => UpdateNotesCountCommand, () => RaisePropertyChanged(nameof(NotesCount)));

        /// <summary>
        /// The parameter is a nullable item id and is passed unchanged to OpenItemQuickView.
        /// </summary>
        public DelegateCommand OpenItemQuickViewCommand => GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);

        public DelegateCommand OpenRelatedOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenRelatedOrderCommand, OpenRelatedOrder);

        public DelegateCommand AddNewLabelCommand =>
            GetCommand<DelegateCommand, string>(() => AddNewLabelCommand, AddNewLabel);

        /// <summary>
        /// CanQuickSave gates this command, and the BaseChildControl parameter from the view is
        /// handed to QuickSaveOrder.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> QuickSaveOrderCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => QuickSaveOrderCommand, QuickSaveOrder, CanQuickSave);

        /// <summary>
        /// The handler returns false for a line that has not been saved yet; see
        /// MarkItemAttentionNeeded.
        /// </summary>
        public AsyncDelegateCommand<PurchaseOrderItemViewModel> MarkItemAttentionNeededCommand => GetAsyncCommand<AsyncDelegateCommand<PurchaseOrderItemViewModel>,  PurchaseOrderItemViewModel>(()
           => MarkItemAttentionNeededCommand, MarkItemAttentionNeeded);

        public AsyncDelegateCommand<PurchaseOrderItemViewModel> RemoveItemAttentionNeededCommand => GetAsyncCommand<AsyncDelegateCommand<PurchaseOrderItemViewModel>,  PurchaseOrderItemViewModel>(()
           => RemoveItemAttentionNeededCommand, RemoveItemAttentionNeeded);

        public AsyncDelegateCommand<SearchFilterModel> SearchTagsByNameCommand
            => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTagsByNameCommand, SearchTagsByName);

        public DelegateCommand AddNewTagCommand
            => GetCommand<DelegateCommand, string>(() => AddNewTagCommand, AddNewTag);

        public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand
            => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAttentionNeededReasonsByNameCommand, SearchAttentionNeededReasonsByName);

        public DelegateCommand AddNewAttentionNeededReasonCommand
            => GetCommand<DelegateCommand, string>(() => AddNewAttentionNeededReasonCommand, AddNewAttentionNeededReason);

        /// <summary>
        /// Takes no parameter, unlike the row-based attention commands above.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

        #endregion

        #region Public Properties

        /// <summary>
        /// These tab error flags raise change notifications, so the view can flag a tab as soon as
        /// its flag changes.
        /// </summary>
        public bool InfoTabHasErrors { get => _infoTabHasErrors; set => SetProperty(ref _infoTabHasErrors, value); }

        public bool ItemsTabHasErrors
        {
            get => _itemsTabHasErrors;
            set => SetProperty(ref _itemsTabHasErrors, value);
        }

        public bool IsSorted { get => _isSorted; set => SetProperty(ref _isSorted, value); }

        /// <summary>
        /// This and the following plain settings raise no change notification, so they must be set
        /// before the view reads them.
        /// </summary>
        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        public bool LinkItemDescriptionToVendor { get; set; }
        public bool AutomateLinkingItemDescriptionToVendor { get; set; }

        public bool ChangeDescription { get; set; }

        public bool EmptyItemQtyByDefaultOnPo { get; set; }

        public bool RequirePoTerm { get; set; }

        #region ViewModels

        public ItemStockDetailedViewModel ItemStockDetailedViewModel { get; set; }

        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }

        public LandedCostInfoDetailedPanelViewModel LandedCostInfoDetailedPanelViewModel { get; private set; }

        public PurchaseOrderRequestListShortViewModel PurchaseOrderRequestListShortViewModel { get; private set; }

        public OrderAllocationOrderPanelViewModel OrderAllocationPanelViewModel { get; private set; }

        public PurchaseOrderItemWarehousesListViewModel PurchaseOrderItemWarehousesListViewModel { get; private set; }

        public OrderCurrencyViewModel<PurchaseOrderModel> OrderCurrencyViewModel { get; private set; }

        public PurchaseOrderLinkToCltViewModel PurchaseOrderLinkToCltViewModel { get; private set; }

        public VendorLinkedItemsPanelViewModel VendorLinkedItemsPanelViewModel { get; private set; }

        public SaleOrderMarkerWizardPanelViewModel SaleOrderMarkerWizardPanelViewModel { get; private set; }

        public ItemWarehouseInfoDetailedViewModel ItemWarehouseInfoDetailedViewModel { get; set; }

        public VendorListDto InitVendor { get; set; }
        public ModulesViewModel ModulesViewModel { get; }

        public ItemChannelInfoDetailedPanelViewModel ItemChannelInfoDetailedPanel { get; private set; }
        #endregion

        public bool UsePallets { get; set; }
        public bool AutomaticallyRoundUpQty { get; set; }

        /// <summary>
        /// Derived from PurchaseOrderStatus and has no notification of its own.
        /// </summary>
        public bool IsOnHold => PurchaseOrderStatus == PurchaseOrderStatus.OnHold;

        /// <summary>
        /// The setter skips SetProperty, so no notification is raised for this property itself.
        /// Every assignment, even one with the same value, runs the SelectedBrands validation
        /// again, so the brand rule takes effect at once.
        /// </summary>
        public bool EnabledBrandsValidation
        {
            get => _enabledBrandsValidation;
            set
            {
                _enabledBrandsValidation = value;
                Validate(() => SelectedBrands);
            }
        }

        public bool ShowManufacturingDescription { get; set; }
        #region Required Mapping


        #endregion

        /// <summary>
        /// True when the order is drop ship or the ship-to cannot be changed. For example,
        /// IsDropShip false with CanChangeShipTo false gives true.
        /// </summary>
        public bool IsSelectedWarehouseDisabled => IsDropShip || !CanChangeShipTo;

        /// <summary>
        /// A null Notes collection counts as 0.
        /// </summary>
        public int NotesCount => Notes?.Count ?? 0;

        public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }

        /// <summary>
        /// Email sending is allowed only in the NotStarted and OpenPurchaseOrder statuses; OnHold
        /// or any other status gives false.
        /// </summary>
        public bool CanSendViaEmail => PurchaseOrderStatus is PurchaseOrderStatus.NotStarted or PurchaseOrderStatus.OpenPurchaseOrder;

        public PurchaseOrderListItemModel? PurchaseOrderDraftListItemModel { get; private set; }

        public long? PurchaseOrderId { get; private set; }
        public IList<PurchaseOrderItemShortModel>? ReorderedItems { get; set; }

        public long? VendorId { get; private set; }

        public long[] DraftPurchaseOrdersToMergeIds { get; set; }

        public IList<PurchaseOrderItemViewModel> FilteredItems { get; set; }

        /// <summary>
        /// Before IsInitialized is true, every assignment stores false, so setting true while the
        /// order is loading leaves it false. The setter raises a notification only for HasUom and
        /// none for IsChanged.
        /// </summary>
        public override bool IsChanged
        {
            get => _isChanged;
            set
            {
                if (IsInitialized)
                {
                    _isChanged = value;
                }
                else
                {
                    _isChanged = false;
                }

                RaisePropertyChanged(() => HasUom);
            }
        }

        /// <summary>
        /// Resolves a new expense view model from the container each time and sets ParentViewModel
        /// and IsEmptyItem before initializing it. With needAdd false, the caller gets an expense
        /// that is not in Expenses.
        /// </summary>
        public PurchaseOrderExpenseViewModel AddNewEmptyExpense(bool needAdd = true)
        {
            var newExpenseViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderExpenseViewModel>();
            newExpenseViewModel.ParentViewModel = this;
            newExpenseViewModel.IsEmptyItem = true;
            // Initialize is not awaited, so the returned view model may still be initializing when
            // the caller gets it.
            newExpenseViewModel.Initialize().Forget();
            if (needAdd)
            {
                Expenses.Add(newExpenseViewModel);
            }

            return newExpenseViewModel;
        }
        public IList<long> RequestedItemIds { get; private set; }

        public LinkedItemVendorModel LinkedItemVendor { get; private set; }

        #region Custom data

        public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries { get => _customDictionaries; set => SetProperty(ref _customDictionaries, value); }
        public ObservableCollection<ICustomFieldOrderSelectorViewModel> CustomFields { get => _customFields; set => SetProperty(ref _customFields, value); }

        #endregion

        /// <summary>
        /// The value is fixed at InitialThenAll. Any write, including a two-way binding, throws
        /// InvalidOperationException.
        /// </summary>
        public SuggestStockMode SuggestStockMode
        {
            get => SuggestStockMode.InitialThenAll;
            set => throw new InvalidOperationException("readonly");
        }

        public bool UseBrands { get; set; }
        public bool UseCategories { get; set; }
        public bool DoNotTrackRefNumber { get; set; }
        public bool UseLabels { get; set; }

        public bool CanShowChannels { get => _canShowChannels; set => SetProperty(ref _canShowChannels, value); }

        public bool InsertHeaderLineOnPurchaseOrder { get => _insertHeaderLineOnPurchaseOrder; set => SetProperty(ref _insertHeaderLineOnPurchaseOrder, value); }

        public BulkSendEmailViewModel BulkSendEmailPanel { get; set; }
        #endregion

        #region Overrides

        /// <summary>
        /// True whenever CanSave(null) returns false.
        /// </summary>
        public bool HasProcessValidationErrors => !CanSave(null);

        public bool CanShowSubtotalTitle { get; set; }
        public bool CanShowSubtotalDescription { get; set; }

        #endregion

        public TaskCompletionSource<bool> PreSaveActionTaskCompletion { get; set; }

        public bool ShowArea { get; set; }
        public string AreaDictionaryName { get; set; }

        /// <summary>
        /// Asks for the attention reason of a saved line and reloads the order once one is given;
        /// an unsaved line has nothing to mark.
        /// </summary>
        private async Task<bool> MarkItemAttentionNeeded(PurchaseOrderItemViewModel row)
        {
            // A line with no model id has not been saved yet, so there is no server record to
            // mark, and the method returns false. After this check, true means the request
            // finished or the user cancelled the dialog.
            if (row?.Model?.Id == null)
            {
                return false;
            }

            // Passes the line's id with the item type and the parent order type, plus the line's
            // current AttentionNeededReason. A null result means no reason was chosen.
            var selected = await _tagAttentionController.MarkItemAttentionNeeded(BusinessObjectType.PurchaseOrderItem,
                BusinessObjectType.PurchaseOrder, row.Model.Id.Value, row.AttentionNeededReason);

            // A cancelled dialog changes nothing.
            if (selected == null)
            {
                return true;
            }

            // The change message goes out with this order's Model.Id before the reload, and
            // RefreshInternal then brings this editor's lines up to date.
            Messenger.Send<long?>(OMS.Utils.Helpers.Messenger.EventMessageTypes.PurchaseOrderChanged, Model.Id);
            await RefreshInternal();

            return true;
        }

        /// <summary>
        /// Clears the attention reason of a saved line on the server and reloads the order.
        /// </summary>
        private async Task<bool> RemoveItemAttentionNeeded(PurchaseOrderItemViewModel row)
        {
            if (row?.Model?.Id == null)
            {
                return false;
            }

            // Wait is handed to the controller. A false result returns false at once, with no
            // message and no reload.
            if (!await _tagAttentionController.RemoveItemAttentionNeeded(BusinessObjectType.PurchaseOrderItem, row.Model.Id.Value, Wait))
            {
                return false;
            }

            // Same order as when marking: first the order-changed message with this order's id,
            // then the reload.
            Messenger.Send<long?>(OMS.Utils.Helpers.Messenger.EventMessageTypes.PurchaseOrderChanged, Model.Id);
            await RefreshInternal();

            return true;
        }
    }
}
