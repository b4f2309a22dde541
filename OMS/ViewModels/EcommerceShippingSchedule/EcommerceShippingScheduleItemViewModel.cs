/*
 * Wraps one shipping-schedule row's DTO for a list view: it exposes the row's fields read-only and
 * turns row actions into commands. The quick-view commands each show one panel on the parent view
 * model and hide the other three panels. The parent is held only weakly. Selection changes made
 * through the Selected setter ask the parent to re-check its commands. Hold toggling calls the
 * ship-order service for this row's ship order, then has the parent reload while it shows a wait
 * state. The quick-view methods dereference ParentViewModel without a null check, so it must be
 * assigned before those commands run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Notes;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.TransferOrder.DetailedPanels;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    /// <summary>
    /// Implements the list-item and selectable-item interfaces so shared list code can read Id and
    /// selection. Name, ExtendedName and BusinessObjectType are plain auto-properties that this
    /// class never fills from the model.
    /// </summary>
    public class EcommerceShippingScheduleItemViewModel : NotificationObject<EcommerceShippingScheduleItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Private Fields

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ShipOrderService _shipOrderService;
        /// <summary>
        /// A weak reference lets the parent be collected even while rows still point at it.
        /// ParentViewModel returns null before it is set or after the parent is gone.
        /// </summary>
        private WeakReferenceEx<EcommerceShippingScheduleViewModel> _parentViewModel;

        /// <summary>
        /// This field backs both the public and the interface Selected properties. It is written
        /// only in SetSelectionInternal.
        /// </summary>
        private bool _selected;

        #endregion

        #region Ctor

        public EcommerceShippingScheduleItemViewModel(ITransactionNavigationHelper transactionNavigationHelper,
            ShipOrderService shipOrderService)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _shipOrderService = shipOrderService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is built lazily by GetCommand and keyed by its property expression. The
        /// NameDto type argument is the parameter the view binds, here the clicked order reference.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand =>
            GetCommand<DelegateCommand, NameDto>(() => ShowQuickViewCommand, ShowQuickView);

        public DelegateCommand ShowCustomerQuickViewCommand =>
            GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

        public DelegateCommand OpenOrderCommand =>
            GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);

        public DelegateCommand OpenTrackingLinksCommand =>
            GetCommand<DelegateCommand>(() => OpenTrackingLinksCommand, OpenTrackingLinks);

        public DelegateCommand OpenOrderDetailLinkCommand =>
            GetCommand<DelegateCommand>(() => OpenOrderDetailLinkCommand, OpenOrderDetailLink);

        public DelegateCommand OpenItemListingCommand =>
            GetCommand<DelegateCommand, INameModel>(() => OpenItemListingCommand, OpenItemListing);

        /// <summary>
        /// This is the async command form, so the wait-and-refresh sequence in ToggleHoldOrder runs
        /// as one awaited operation.
        /// </summary>
        public SimpleAsyncDelegateCommand ToggleHoldOrderCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ToggleHoldOrderCommand, ToggleHoldOrder);

        #endregion

        #region Public Properties

        public EcommerceShippingScheduleViewModel ParentViewModel
        {
            // Every assignment wraps the value in a new weak reference. Assigning null leaves a
            // reference whose Target is null.
            set { _parentViewModel = new WeakReferenceEx<EcommerceShippingScheduleViewModel>(value); }
            get => _parentViewModel?.Target;
        }

        public Int64? Id
        {
            get => Model.Id;
            set => Model.Id = value;
        }

        /// <summary>
        /// Setting Selected here also asks the parent to re-evaluate CanExecute. Calling
        /// SetSelectionInternal directly updates the value and raises Selected but does not notify
        /// the parent.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelectionInternal(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
        /// <summary>
        /// The explicit interface setter forwards to the public setter, so selection changed
        /// through the interface still notifies the parent.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

        public DateTime? Date => Model.Date;

        public string CustomerName => Model.CustomerName;
        public Int64? CustomerId => Model.CustomerId;

        public string CustomerDisplayName => Model.CustomerDisplayName;

        public NameDto ShipOrder => Model.ShipOrder;

        public NameDto SaleOrder => Model.SaleOrder;

        public IList<NameDto> Items => Model.Items;

        public int ItemsCount => Model.ItemsCount;

        public long? ItemId => Model.ItemId;

        public long? ItemImageId => Model.ItemImageId;

        public string ItemDescription => Model.ItemDescription;

        public decimal? Qty => Model.Qty;

        public IList<OrderNoteDto> Notes => Model.Notes;

        public IList<NameDto> UOMs => Model.UOMs;

        public ShippingTypeDto ShippingType => Model.ShippingType;

        /// <summary>
        /// A row with no carrier yields null here instead of throwing.
        /// </summary>
        public String Carrier => Model.Carrier?.Name;

        public decimal? Weight => Model.Weight;

        public string Type => Model.Type;

        public NameDto Country => Model.Country;

        public string BuyerName => Model.BuyerName;

        public ShipOrderStatus? Status => Model.Status;

        public IList<ShipOrderItemPackageDeliveryStatus> DeliveryStatuses => Model.DeliveryStatuses;

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        public string PackageDisplayInfo => Model.PackageDisplayInfo;

        public AddressClassificationType AddressClassificationType => Model.AddressClassificationType;

        public string ServiceType => Model.ServiceType;

        public string Note => Model.Note;

        public bool HasLabel => Model.HasLabel;

        public string Store => Model.Warehouse?.Name;

        public string CustomerPO => Model.CustomerPO;

        public string ShipTo => Model.ShipTo;

        public bool CanCreateLabel => Model.CanCreateLabel;

        public IList<NameDescriptionDto> Categories => Model.Categories;

        public string PaymentAccount => Model.PaymentAccount;

        public bool HoldOrder
        {
            get => Model.HoldOrder;
            set
            {
                // SetProperty writes the value into Model.HoldOrder through the expression and
                // raises change notification for HoldOrder.
                SetProperty(() => HoldOrder, () => Model.HoldOrder, Model, value);
            }
        }

        public DateTime? LastEmailDate => Model.LastEmailDate;
        public DateTime? EmailScheduleDate => Model.EmailScheduleDate;
        public bool IsFailedEmail => Model.IsFailedEmail;
        public string ShipWarehouseName => Model.ShipWarehouseName;

        public string Name { get; set; }
        public string ExtendedName { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }

        public void SetSelectionInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false);
        }

        #endregion

        #region Private Methods

        private void ShowQuickView(NameDto model)
        {
            // A missing reference or one with no Id does nothing.
            if (model == null || model.Id == null)
            {
                return;
            }

            // These are three independent checks on the reference's type. Any other type shows no
            // panel. For example, a ShipOrder reference shows the ship-order panel and hides the
            // sale, transfer and customer panels.
            if (model.BusinessObjectType == BusinessObjectType.SaleOrder)
            {
                ParentViewModel.SaleOrderQuickViewDetailedPanel.Show(model?.Id);
                ParentViewModel.TransferOrderQuickViewPanel.IsVisiblePanel = false;
                ParentViewModel.ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                ParentViewModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            }
            if (model.BusinessObjectType == BusinessObjectType.TransferOrder)
            {
                ParentViewModel.TransferOrderQuickViewPanel.Show(model?.Id);
                ParentViewModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                ParentViewModel.ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                ParentViewModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;

            }
            if (model.BusinessObjectType == BusinessObjectType.ShipOrder)
            {
                ParentViewModel.ShipOrderQuickViewDetailedPanel.Show(model?.Id);
                ParentViewModel.TransferOrderQuickViewPanel.IsVisiblePanel = false;
                ParentViewModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                ParentViewModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            }
        }

        private void ShowCustomerQuickView()
        {
            // A row without a customer id ignores the click.
            if (!CustomerId.HasValue)
            {
                return;
            }
            ParentViewModel.CustomerQuickViewDetailedPanel.Show(CustomerId.Value);
            ParentViewModel.ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentViewModel.TransferOrderQuickViewPanel.IsVisiblePanel = false;
            ParentViewModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        private void OpenOrder(NameDto order)
        {
            // Navigation is left entirely to the helper, using the clicked reference's business
            // type and id. The reference is not null-checked here.
            _transactionNavigationHelper.OpenTransaction(order.BusinessObjectType, order.Id);
        }

        private void OpenTrackingLinks()
        {
            // A null tracking list skips the browser call. When the list is present, Model.Carrier
            // is dereferenced for its type.
            if (Model.TrackingNumbers == null)
            {
                return;
            }

            // All tracking numbers are passed together as an array, along with the carrier type.
            BrowserHelper.OpenTrackingLink(Model.Carrier.Type, Model.TrackingNumbers.ToArray());
        }

        private void OpenOrderDetailLink()
        {
            // The link is built from the store type and the customer PO.
            BrowserHelper.OpenOrderDetailLink(Model.StoreType, Model.CustomerPO);
        }

        private void OpenItemListing(INameModel model)
        {
            // The listing link comes from the row's own store type, external ids and SKUs.
            BrowserHelper.OpenListingLink(Model.StoreType, Model.ExternalIds, Model.SKUs);
        }

        private async Task ToggleHoldOrder()
        {
            // The parent enters its wait state before the remote call. If the parent is gone, the
            // call still runs without a wait indicator.
            ParentViewModel?.Wait();
            try
            {
                // The service takes a list, so this row's ship order id is sent as a
                // single-element list. Value requires ShipOrder and its Id to be present.
                await _shipOrderService.ToggleHoldOrder(new List<long>() { ShipOrder.Id.Value });
                // The parent is read again after the await, because the weak reference may have
                // been cleared in the meantime.
                if (ParentViewModel != null)
                {
                    // The item does not flip HoldOrder itself. It asks the parent to reload its
                    // data.
                    await ParentViewModel.RefreshData();
                }
            }
            finally
            {
                // The finally block clears the wait state even when the toggle or the refresh
                // throws.
                ParentViewModel?.Wait(false);
            }
        }

        #endregion
    }

}
