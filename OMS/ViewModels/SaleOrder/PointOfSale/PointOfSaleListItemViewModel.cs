/*
 * Presents one sale order summary as a row of the point-of-sale orders list. Almost every property
 * reads straight through to the wrapped Model on each access; Id, Notes, OrderNote and UnRead also
 * write back to it, the last three through SetProperty. Selection is the only state kept on the
 * row itself, and it has two entry points: the Selected setter, which also calls back into the
 * parent list, and SetSelection, which changes the row without that call. The parent list is held
 * through a WeakReferenceEx wrapper rather than a plain reference.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public class PointOfSaleListItemViewModel : NotificationObject<SaleOrderListItemModel>, IIdModel, ISelectableItemViewModel, IBaseListItemModel
    {
        private bool _selected;

        /// <summary>
        /// Wrapped parent list. The ParentViewModel getter yields null until a parent is assigned,
        /// and the null-conditional call in Selected then does nothing.
        /// </summary>
        private WeakReferenceEx<PointOfSaleOrdersListViewModel> _parentViewModel;
        /// <summary>
        /// Writes straight into Model.Id without SetProperty, so no change notification is raised
        /// for Id.
        /// </summary>
        public long? Id { get => Model.Id; set => Model.Id = value; }
        public PointOfSaleOrdersListViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<PointOfSaleOrdersListViewModel>(value); }
        /// <summary>
        /// A tick re-checks the list's commands; the list sets rows through SetSelection.
        /// </summary>
        public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.SelectionChanged(); } }
        public string OrderNumber => Model.OrderNumber;
        public DateTime CreateDate => Model.CreateDate;
        public DateTime? OrderDate => Model.OrderDate;
        public DateTime? DateOfProcessing => Model.DateOfProcessing;
        public DateTime? ShippingDate => Model.ShippingDate;
        public string CustomerPONumber => Model.CustomerPONumber;
        public string CustomerName => Model.CustomerName;
        public string CustomerDisplayName => Model.CustomerDisplayName;
        public string CustomerPhone => Model.CustomerPhone;
        public long CustomerId => Model.CustomerId;
        public string WarehouseName => Model.WarehouseName;
        public decimal Amount => Model.Amount;
        public decimal TaxAmount => Model.TaxAmount;
        public decimal TotalWithoutTax => Model.TotalWithoutTax;
        public SaleOrderBucket Bucket => Model.Bucket;
        public SaleOrderStatus Status => Model.Status;
        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;
        public SaleOrderInventoryStatus InventoryStatus => Model.InventoryStatus;
        public SaleOrderSubStatus SubStatus => Model.SubStatus;
        public SaleOrderQuotingStatus QuotingStatus => Model.QuotingStatus;
        public OrderHoldOnReason OriginalHoldOnReason => Model.OriginalHoldOnReason;
        public OrderHoldOnReason HoldOnReason => Model.HoldOnReason;
        public string ManualHoldOnReasonText => Model.ManualHoldOnReasonText;
        public decimal PrepaymentAmount => Model.PrepaymentAmount;
        public bool IsApprovedByCustomer => Model.IsApprovedByCustomer;
        /// <summary>
        /// Layaway is read from the model's HoldOrder flag, not from Status or the hold reasons.
        /// </summary>
        public bool Layaway => Model.HoldOrder;
        public decimal? OpenBalance { get => Model.OpenBalance; }
        public decimal? PaymentAmount => Model.PaymentAmount;
        public IList<BrandDto> Brands => Model.Brands;
        public IList<NameDescriptionDto> Categories => Model.Categories;
        public IList<LabelDto> Labels => Model.Labels;
        public IList<NameModel> PurchaseOrders => Model.PurchaseOrders;
        public bool HaveCurrency => Model.HaveCurrency;
        public DateTime? LastExpectedDate => Model.LastExpectedDate;
        public string UserName => Model.UserName;
        public string AssignedUser => Model.AssignedUser;
        public string Barcode => Model.Barcode;
        public string SalesRepresentative => Model.SalesRepresentative;
        public string PaymentTerm => Model.PaymentTerm;
        public IList<OrderAddressDto> OrderAddresses => Model.OrderAddresses;
        /// <summary>
        /// Replacing Notes swaps the whole list on the model. Edits made inside the existing list
        /// raise nothing here.
        /// </summary>
        public IList<OMS.Models.Shared.Notes.OrderNoteDto> Notes { get => Model.Notes; set => SetProperty(() => Notes, () => Model.Notes, Model, value, false, false); }
        public string ShippingZoneName => Model.ShippingZoneName;
        public bool ContainsReturn => Model.ContainsReturn;
        public bool FullReturn => Model.FullReturn;
        public int Aging => Model.Aging;

        public string OrderNote { get => Model.OrderNote; set => SetProperty(() => OrderNote, () => Model.OrderNote, Model, value, false, false); }
        public bool UnRead { get => Model.UnRead; set => SetProperty(() => UnRead, () => Model.UnRead, Model, value, false, false); }
        public SaleOrderRequestedSubStatus SaleOrderRequestedSubStatus => Model.SaleOrderRequestedSubStatus;
        /// <summary>
        /// Computed from Status on each read and independent of HoldOnReason or SubStatus.
        /// </summary>
        public bool IsOnHold => Status == SaleOrderStatus.OnHold;
        public SaleOrderType SaleOrderType => Model.SaleOrderType;
        public DateTime? LastEmailDate => Model.LastEmailDate;
        public DateTime? EmailScheduleDate => Model.EmailScheduleDate;
        public bool IsFailedEmail => Model.IsFailedEmail;

        /// <summary>
        /// Stores the flag and raises Selected without re-checking the list's commands.
        /// </summary>
        public void SetSelection(bool value)
        {
            // Writes the field instead of the property, so the setter's
            // ParentViewModel.SelectionChanged call is skipped.
            _selected = value;
            // Raised unconditionally, even when value equals the current flag.
            RaisePropertyChanged(() => Selected, false, true);
        }


    }
}
