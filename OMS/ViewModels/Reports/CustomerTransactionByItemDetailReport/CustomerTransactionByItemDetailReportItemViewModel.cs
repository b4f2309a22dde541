/*
 * Wraps one customer-transaction-by-item report row for display in a list. Almost every property
 * reads straight through to the wrapped DTO, so each value reflects the DTO at the moment it is
 * read and raises no change notification of its own. Only Id and the selection flag can be
 * written: Id writes go to the model through SetProperty, while selection is stored in the view
 * model and announced with RaisePropertyChanged. The owning report view model is held through a
 * weak reference, so a row does not keep its parent alive.
 */
using OMS.Models.Shared.Reports.Transaction;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common;
using SaleOrderShippingStatus = OMS.Shared.Common.Enums.SaleOrder.SaleOrderShippingStatus;

namespace OMS.ViewModels.Reports.CustomerTransactionByItemDetailReport
{
    public class CustomerTransactionByItemDetailReportItemViewModel : NotificationObject<CustomerTransactionsByItemDetailListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Stays null until ParentViewModel is assigned.
        /// </summary>
        private WeakReferenceEx<CustomerTransactionByItemDetailReportViewModel> _parentViewModel;
        private bool _selected;

        public long? Id
        {
            // The getter reads Id through a cast to BaseDto, while the setter writes Model.Id and
            // lets SetProperty raise the change notification.
            get { return ((BaseDto)Model).Id; }
            set { this.SetProperty(() => Id, () => Model.Id, Model, value); }
        }
        public CustomerTransactionByItemDetailReportViewModel ParentViewModel
        {
            // Returns null when no parent has ever been assigned; otherwise returns whatever the
            // weak reference's Target yields.
            get { return _parentViewModel?.Target; }
            // Each assignment builds a new wrapper and replaces the old one; assigning null wraps
            // null.
            set { _parentViewModel = new WeakReferenceEx<CustomerTransactionByItemDetailReportViewModel>(value); }
        }
        /// <summary>
        /// True only when Number matches "Order Discount" exactly, compared case-sensitively with
        /// string.Equals.
        /// </summary>
        public bool IsDiscount { get { return ((NumberDto)Model).Number.Equals("Order Discount"); } }
        public string CustomerName { get { return Model.CustomerName; } }
        public DateTime? Date { get { return Model.OrderDate; } }
        /// <summary>
        /// Reads the same Number field that IsDiscount tests, so a row flagged as a discount shows
        /// "Order Discount" as its order number.
        /// </summary>
        public string OrderNumber { get { return ((NumberDto)Model).Number; } }
        public SaleOrderShippingStatus SaleOrderShippingStatus { get { return Model.SaleOrderShippingStatus; } }
        /// <summary>
        /// Several properties map to DTO members under different names: Register reads UserName,
        /// TotalTax reads TaxAmount, and Payments reads PaidAmount.
        /// </summary>
        public string Register { get { return Model.UserName; } }
        public string ItemName { get { return Model.ItemName; } }
        public string Description { get { return Model.Description; } }
        public decimal? SoldQty { get { return Model.SoldQty; } }
        public decimal? ReturnQty { get { return Model.ReturnQty; } }
        public decimal? ItemPrice { get { return Model.ItemPrice; } }
        public decimal? TotalSales { get { return Model.TotalSales; } }
        public decimal? TotalReturn { get { return Model.TotalReturn; } }
        public decimal? Discount { get { return Model.Discount; } }
        public string DiscountCampaignName { get { return Model.DiscountCampaignName; } }
        public decimal Cogs { get { return Model.Cogs; } }
        public decimal AvgCogs { get { return Model.AvgCogs; } }
        public decimal AvgLandedCost { get { return Model.AvgLandedCost; } }
        public decimal LandedCost { get { return Model.LandedCost; } }
        public decimal TotalCost { get { return Model.TotalCost; } }
        public decimal CostPerItem { get { return Model.CostPerItem; } }
        public decimal ChannelCommission { get { return Model.ChannelCommission; } }
        public decimal ChannelShippingCost { get { return Model.ChannelShippingCost; } }
        public decimal ChannelShippingCharge { get { return Model.ChannelShippingCharge; } }
        public decimal ChannelOtherCost { get { return Model.ChannelOtherCost; } }
        public decimal GrossMargin { get { return Model.GrossMargin; } }
        public decimal GrossMarginPercent { get { return Model.GrossMarginPercent; } }
        public decimal? TotalTax { get { return Model.TaxAmount; } }
        public decimal NetAmount { get { return Model.NetAmount; } }
        public decimal Amount { get { return Model.Amount; } }
        public string WarehouseName { get { return Model.WarehouseName; } }
        public decimal? Payments { get { return Model.PaidAmount; } }
        public decimal? OpenBalance { get { return Model.OpenBalance; } }
        public decimal? Cash { get { return Model.Cash; } }
        public decimal? Account { get { return Model.Account; } }
        public string CreditCardNumber { get { return Model.CreditCardNumber; } }
        public string GiftCardNumber { get { return Model.GiftCardNumber; } }
        public string ChecksNumber { get { return Model.CheckNumber; } }
        public string CustomerTaxCode { get { return Model.CustomerTaxCode; } }
        public string ItemTaxCode { get { return Model.ItemTaxCode; } }
        public decimal TaxRate { get { return Model.TaxRate; } }
        public SalesReportPaymentType PaymentType { get { return Model.PaymentType; } }
        public string DepartmentName { get { return Model.DepartmentName; } }
        public IList<NameDto> Brands { get { return Model.Brands; } }
        public IList<NameDto> Categories { get { return Model.Categories; } }
        public IList<NameDto> ItemClasses { get { return Model.ItemClasses; } }
        /// <summary>
        /// Read-only to callers of the class; use SetSelection so that bindings are notified.
        /// </summary>
        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            // The value is stored and the notification raised even when the value has not changed,
            // so repeated calls each raise PropertyChanged.
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// This explicit interface implementation lets code that holds the row as
        /// ISelectableItemViewModel set the selection, while the public Selected stays read-only;
        /// both paths go through SetSelection.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
