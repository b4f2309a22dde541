/*
 * Holds the sale order editor's state: sync status, settings flags, detail panels, lookup lists
 * and order fields. Some properties keep their value in a private field, and others read and write
 * straight through to Model via SetProperty. Most write-through setters set IsChanged only when
 * SetProperty reports a real change. IsDropShip and IsPickUpOrder also push the new value down to
 * every non-empty order line. The search and status filters start view refreshes without awaiting
 * them. CheckAbilityUpdateFields derives IsAllowUpdate from the status and lock flags, and
 * CustomerPoRequiredByCustomer reads IsAllowUpdate, so it must be called again after any of those
 * inputs change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.User;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Workspace.Project;
using OMS.Quoting.Models.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;
using OMS.ViewModels.Core.Base;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>
    {
        public EntitySyncStatus SyncStatus
        {
            get
            {
                return _syncStatus;
            }
            set
            {
                SetProperty(() => SyncStatus, ref _syncStatus, value, false);
            }
        }
        public DateTime? LastSyncDate
        {
            get
            {
                return _lastSyncDate;
            }
            set
            {
                SetProperty(() => LastSyncDate, ref _lastSyncDate, value, false);
            }
        }
        public bool ThreadAssemblyItemAsInventoryIfHasStock { get; set; }
        public bool AutoAddItemToExistingPO { get; set; }
        public bool AutoAddItemToExistingPOAndMergeQty { get; set; }
        public int? SaleOrderDoNotReserveAfterHoursValue { get; set; }

        /// <summary>
        /// Stock may be allocated unless the "do not reserve after" hour limit is set and the
        /// order ships later than that many hours from now. An order without a shipment date can
        /// always be allocated.
        /// </summary>
        public bool IsAvailToAllocateByShipDateSettings()
        {
            // An exact shipment date wins; if there is none, the start of the shipment range is
            // used. If ShipmentDate itself is null, both sides are null and the method returns
            // true.
            var shipDate = ShipmentDate?.Date ?? ShipmentDate?.DateFrom;
            if (!SaleOrderDoNotReserveAfterHoursValue.HasValue || !shipDate.HasValue)
            {
                return true;
            }

            // Example with a limit of 48 and now at Monday 10:00: a ship date of Wednesday 00:00
            // is not after Wednesday 10:00, so it returns true; a ship date of Thursday 00:00
            // returns false.
            return shipDate.Value <= DateTime.Now.AddHours(SaleOrderDoNotReserveAfterHoursValue.Value);
        }
        public bool InsertHeaderLineOnSaleOrder
        {
            get
            {
                return _insertHeaderLineOnSaleOrder;
            }
            set
            {
                SetProperty(() => InsertHeaderLineOnSaleOrder, ref _insertHeaderLineOnSaleOrder, value, false);
            }
        }

        public bool RequiredPaymentTerm { get; set; }
        public bool RequiredEmail { get; set; }
        public bool CustomerPoRequired { get; set; }
        public bool CustomerPoRequiredByCustomer
        {
            get
            {
                // Nothing is required while the order cannot be updated or is exempt. Otherwise a
                // known customer-level flag in _customerRequiresCustomerPo overrides the order's
                // own CustomerPoRequired, which is used only when that flag is null.
                return 
                    IsAllowUpdate
                    && !Model.IsExemptFromCustomerPoRequirement()
                    && (_customerRequiresCustomerPo ?? Model.CustomerPoRequired);
            }
        }
        /// <summary>
        /// Lets the private suppression flag switch off the validation while
        /// CustomerPoRequiredByCustomer still reports the requirement itself.
        /// </summary>
        public bool CustomerPoRequiredByCustomerValidationEnabled =>
            !_isCustomerPoRequirementValidationSuppressed && CustomerPoRequiredByCustomer;
        public bool LandedCostWasAdded => Model.LandedCostWasAdded;
        public bool AppliedAsLandedCost => Model.AppliedAsLandedCost;
        public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get => Model.LandedOrderLinkedToDocuments; set => Model.LandedOrderLinkedToDocuments = value; }
        public bool SplitShipping => Model.SplitShipping;
        public string OrderNumber => Model.Number;
        public bool IsNotProcessed => SalesOrderStatus.IsNotProcessed();
        public bool IsFromEcp => Model.IsFromEcp;
        public long? TagId => Model.TagId;
        public string TagName => Model.TagName;
        public string TagColor => Model.TagColor;
        public long? AttentionNeededReasonId => Model.AttentionNeededReasonId;
        public string AttentionNeededReasonName => Model.AttentionNeededReasonName;
        public string AttentionNeededReasonDescription => Model.AttentionNeededReasonDescription;
        public bool HasAttentionNeededReason => AttentionNeededReasonId != null;
        public bool HasTag => TagId != null;
        public bool RequireCustomerAcknowledgment
        {
            get => Model.RequireCustomerAcknowledgment;
            set => this.SetProperty(() => RequireCustomerAcknowledgment, () => Model.RequireCustomerAcknowledgment, Model, value);
        }
        public long? ECommerceChannelId
        {
            get => Model.ECommerceChannelId;
            set => this.SetProperty(() => ECommerceChannelId, () => Model.ECommerceChannelId, Model, value);
        }
        public bool IsAvailableInStock
        {
            get => Model.IsAvailableInStock;
            set => this.SetProperty(() => IsAvailableInStock, () => Model.IsAvailableInStock, Model, value);
        }
        public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries
        {
            get
            {
                return _customDictionaries;
            }
            set
            {
                SetProperty(() => CustomDictionaries, ref _customDictionaries, value, false);
            }
        }
        public bool UsePallets { get; set; }
        /// <summary>
        /// Linked pick orders block editing only when CantEditSoWithLinkedPickOrder is also set; an
        /// order with no pick orders stays editable.
        /// </summary>
        public bool IsEditingEnabledWithLinkedPickOrders => !HasPickOrders || !CantEditSoWithLinkedPickOrder;
        public ObservableCollection<ICustomFieldOrderSelectorViewModel> CustomFields
        {
            get
            {
                return _customFields;
            }
            set
            {
                SetProperty(() => CustomFields, ref _customFields, value, false);
            }
        }
        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel
        {
            get
            {
                return _itemQuickViewDetailedPanel;
            }
            set
            {
                SetProperty(() => ItemQuickViewDetailedPanel, ref _itemQuickViewDetailedPanel, value, false);
            }
        }

        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel
        {
            get
            {
                return _priceHistoryDetailedPanelViewModel;
            }
            set
            {
                SetProperty(() => PriceHistoryDetailedPanelViewModel, ref _priceHistoryDetailedPanelViewModel, value, false);
            }
        }

        public OrderPrintConfigurationPanelViewModel OrderPrintConfigurationPanelViewModel
        {
            get
            {
                return _orderPrintConfigurationPanelViewModel;
            }
            set
            {
                SetProperty(() => OrderPrintConfigurationPanelViewModel, ref _orderPrintConfigurationPanelViewModel, value, false);
            }
        }

        public ModulesViewModel ModulesViewModel
        {
            get
            {
                return _modulesViewModel;
            }

            set
            {
                SetProperty(() => ModulesViewModel, ref _modulesViewModel, value, false);
            }
        }

        public ItemChannelInfoDetailedPanelViewModel ItemChannelInfoDetailedPanel
        {
            get { return _itemChannelInfoDetailedPanel; }
            set { SetProperty(() => ItemChannelInfoDetailedPanel, ref _itemChannelInfoDetailedPanel, value, false); }
        }

        public ECommerceTrackingInfoDetailedPanelViewModel TrackingInfoPanel
        {
            get { return _trackingInfoPanel; }
            set { SetProperty(() => TrackingInfoPanel, ref _trackingInfoPanel, value, false); }
        }

        public ObservableRangeCollection<DriverListDto> Drivers
        {
            get { return _drivers; }
            set { SetProperty(() => Drivers, ref _drivers, value); }
        }

        public DriverListDto Driver
        {
            get { return Model.Driver; }
            set
            {
                // The selected driver is stored on Model.Driver. Setting the same driver again
                // changes nothing and leaves IsChanged alone.
                if (SetProperty(() => Driver,
                                () => Model.Driver,
                                Model,
                                value))
                {
                    IsChanged = true;
                }
            }
        }
        public bool AdvanceBillingInvoice
        {
            get { return Model.AdvanceBillingInvoice; }
            set
            {
                // Changes to the advance billing flag are written to the model, and only a real
                // change marks the order as changed.
                if (SetProperty(() => AdvanceBillingInvoice,
                    () => Model.AdvanceBillingInvoice,
                    Model,
                    value))
                {
                    IsChanged = true;
                }
            }
        }
        public bool HasInvoicedQty => Model.HasInvoicedQty;
        public bool HasAdvanceBillingInvoice => Model.HasAdvanceBillingInvoice;
        public bool IsSaleOrderComparePricesShowing
        {
            get
            {
                return _isSaleOrderComparePricesShowing;
            }
            set
            {
                // Only closing an open compare-prices view asks for confirmation. Opening it, or
                // setting it to false when it is already false, goes straight to SetProperty.
                if (value == false && _isSaleOrderComparePricesShowing)
                {
                    if (_messageDialog.Show("Are you sure want to close Compare Price?",
                            MessageType.Question,
                            MessageBoxButton.YesNo)
                        == MessageBoxResult.No)

                    {
                        // Answering No returns before SetProperty, so the flag stays true and no
                        // change notification is raised.
                        return;
                    }
                }

                SetProperty(() => IsSaleOrderComparePricesShowing, ref _isSaleOrderComparePricesShowing, value, false);
            }
        }
        public bool IsDropShip
        {
            get
            {
                return _isDropShip;
            }
            set
            {
                // Lines are touched only when the order-level value actually changed.
                if (
                    SetProperty(() => IsDropShip,
                                ref _isDropShip,
                                value))
                {
                    foreach (var item in OrderItems
                        .Where(x => !x.IsEmptyItem)
                        .ToList())
                    {
                        // By this point IsDropShip already holds the new value. When turning drop
                        // ship on, freight lines are skipped unless AllowDropshipForFreightItem is
                        // set. When turning it off, both checks fail, so every non-empty line,
                        // freight or header included, is set back to false.
                        if (!AllowDropshipForFreightItem && IsDropShip && item.IsFreightItem) { continue; }

                        // Header lines follow the same rule as freight lines and are kept out of
                        // drop ship only when it is being switched on without
                        // AllowDropshipForHeaderItem.
                        if (!AllowDropshipForHeaderItem && IsDropShip && item.IsHeader) { continue; }

                        item.IsDropShip = value;
                    }

                    IsChanged = true;
                }
            }
        }

        public bool CanSetDropShip
        {
            get
            {
                return _canSetDropShip;
            }
            set
            {
                SetProperty(() => CanSetDropShip, ref _canSetDropShip, value, false);
            }
        }

        public bool IsPickUpOrder
        {
            get
            {
                return Model.IsPickUpOrder;
            }
            set
            {
                // Unlike drop ship, the pick-up flag has no exclusions: every non-empty line
                // receives the new value once the model value changes.
                if (SetProperty(() => IsPickUpOrder,
                                () => Model.IsPickUpOrder,
                                Model,
                                value))
                {
                    foreach (var item in OrderItems
                        .Where(x => !x.IsEmptyItem)
                        .ToList())
                    {
                        item.IsPickUpItem = value;
                    }

                    IsChanged = true;
                }
            }
        }

        public ObservableRangeCollection<UserModel> Users
        {
            get { return _users; }
            set { SetProperty(() => Users, ref _users, value); }
        }

        public UserModel SelectedUser
        {
            get
            {
                return Model.User;
            }
            set
            {
                // The assigned user is stored on Model.User, and a real change marks the order as
                // changed.
                if (SetProperty(
                    () => SelectedUser,
                    () => Model.User,
                    Model,
                    value))
                {
                    IsChanged = true;
                }
            }
        }
        public decimal LastSumNumberOfCases { get; set; }

        public ObservableRangeCollection<CarrierDto> Carriers
        {
            get { return _carriers; }
            set { SetProperty(() => Carriers, ref _carriers, value); }
        }

        public bool CarrierIsRequired { get; set; }
        public string CarrierName { get; set; }

        /// <summary>
        /// The required check applies only while CarrierIsRequired is true. The ValidateCarrier
        /// rule runs with Order 1, after the required rule, and both report under the Info Tab
        /// group.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(CarrierIsRequired), RuleGroup = "Info Tab")]
        [ActionRule(Order = 1, Action = nameof(ValidateCarrier), ErrorMessage = $"You cannot change LTL carrier because of closed quote requests.", RuleGroup = "Info Tab")]
        public CarrierDto SelectedCarrier
        {
            get
            {
                return Model.Carrier;
            }
            set
            {
                if (SetProperty(
                    () => SelectedCarrier,
                    () => Model.Carrier,
                    Model,
                    value))
                {
                    // The split-shipping record inherits the newly selected carrier only while it
                    // has none of its own; a carrier already set there is kept.
                    if (Model.SaleOrderSplitShippingInfo is not null
                        && Model.SaleOrderSplitShippingInfo.Carrier is null)
                    {
                        Model.SaleOrderSplitShippingInfo.Carrier = SelectedCarrier;
                    }

                    IsChanged = true;
                }
            }
        }

        public decimal InitialTotal { get; set; }

        public CustomerShortDto InitCustomerModel { get; set; }
        public List<ShortAddSaleOrderItemModel> InitPopularItems { get; set; }
        public SaleOrderModel InitOrderModel { get; set; }

        /// <summary>
        /// Returns true if any line's model has at least one linked document. A null OrderItems
        /// gives a null result, which "is true" turns into false, and lines with a null Model or
        /// LinkedDocuments count as having none.
        /// </summary>
        public bool HasLinkedDocuments => OrderItems?.Where(x => x.Model?.LinkedDocuments?.Count > 0).Any() is true;

        public ObservableCollection<OrderNoteModel> Notes
        {
            // Returns null when there is no Model, and NotesCount then reports 0.
            get { return Model?.Notes; }
            set { SetProperty(() => Notes, () => Model.Notes, Model, value); }
        }

        public int NotesCount => Notes?.Count ?? 0;
        public bool CanShowSubtotalTitle { get; set; }
        public bool CanShowSubtotalDescription { get; set; }
        public bool HideHeaderSubtotalForItemFromWizardPanel { get; set; }
        public bool OpenItemListTabByDefaultOnWizardPanel { get; set; }
        public bool AutoOpenWizardPanelAndPrefillItemSetFromSaleOrder { get; set; }
        public bool AllowUpdateExistingInTransitShoOnSoQtyChangeAndNotCreateNewShoOnIncrease { get; set; }

        public string SearchQuery
        {
            get
            {
                return _searchQuery;
            }

            set
            {
                if (SetProperty(() => SearchQuery, ref _searchQuery, value))
                {
                    // The refresh is started with Forget rather than awaited, so the setter
                    // returns before the filtered item view is rebuilt.
                    RefreshView().Forget();
                }
            }
        }

        public string SearchExpenseQuery
        {
            get
            {
                return _searchExpenseQuery;
            }

            set
            {
                if (SetProperty(() => SearchExpenseQuery, ref _searchExpenseQuery, value))
                {
                    // Only the expense view is refreshed for the expense search text; the item
                    // view keeps its current filter.
                    RefreshExpenseView().Forget();
                }
            }
        }

        public SaleOrderItemStatus? Status
        {
            get
            {
                return _status;
            }

            set
            {
                // The status filter applies to both lists, so both the item view and the expense
                // view are refreshed, again without being awaited.
                if (SetProperty(() => Status, ref _status, value))
                {
                    RefreshView().Forget();
                    RefreshExpenseView().Forget();
                }
            }
        }

        public bool CanNotEditOpenPrintedOrder
        {
            get
            {
                return _canNotEditOpenPrintedOrder;
            }

            set
            {
                SetProperty(() => CanNotEditOpenPrintedOrder, ref _canNotEditOpenPrintedOrder, value, false);
            }
        }

        public IList<ProjectShortDto> Projects
        {
            get { return _projects; }
            set { SetProperty(() => Projects, ref _projects, value); }
        }

        public ObservableRangeCollection<SaleOrderItemStatus> Statuses
        {
            get { return _statuses; }
            set { SetProperty(() => Statuses, ref _statuses, value); }
        }

        /// <summary>
        /// Sets the pick-up flag of the order as loaded, without passing it on to the lines.
        /// </summary>
        public void InitIsPickUpOrder(bool value)
        {
            // Writes the model directly instead of going through the IsPickUpOrder setter. That
            // skips copying the flag to the lines and setting IsChanged; only the change
            // notification is raised so bindings show the loaded value.
            Model.IsPickUpOrder = value;
            RaisePropertyChanged(() => IsPickUpOrder, false, true);
        }

        /// <summary>
        /// The order's fields can be changed while it is not voided or closed, its contract lock
        /// leaves the user the edit right, it is not locked by printed documents and linked pick
        /// orders allow editing.
        /// </summary>
        public void CheckAbilityUpdateFields()
        {
            // Example: a Closed order gets false whatever the other flags are. An open order that
            // is not contract-locked or print-locked and has no pick orders gets true.
            IsAllowUpdate = SalesOrderStatus is not (SaleOrderStatus.Void or SaleOrderStatus.Closed)
                            && !IsContractLockedWithoutEditRight
                            && !CanNotEditOpenPrintedOrder
                            && IsEditingEnabledWithLinkedPickOrders;

            // These three permissions are re-announced because bindings must re-read them after
            // IsAllowUpdate has been recomputed.
            RaisePropertyChanged(() => CanChangePaymentTerm);
            RaisePropertyChanged(() => CanChangeSalesRepresentative);
            RaisePropertyChanged(() => CanChangeShippingDate);
        }
    }
}
