/*
 * Presents one row of the end-of-day cash register report by turning a SalesTransactionListItemDto
 * held as Model into read-only display properties, many of which show a null amount as 0.00m. Row
 * selection is stored locally. When selection is set through ISelectableItemViewModel, the parent
 * report view model is also told. The row's command writes the record Id, batch number and a
 * view-mode flag into the injected ViewParams, then asks the NavigationExplorer to show the close
 * cash register dialog.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.CashRegister.EndOfDayCashReport
{
    public class EndOfDayCashRegisterReportItemViewModel : NotificationObject<SalesTransactionListItemDto>
        , IBaseListItemModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Both are used only by OpenCloseRegister: ViewParams is the parameter bag this row fills
        /// before the dialog is requested.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ViewParams _viewParams;
        
        /// <summary>
        /// Stays null until ParentViewModel is assigned, so the getter's null-conditional returns
        /// null for a row with no parent attached.
        /// </summary>
        private WeakReferenceEx<EndOfDayCashRegisterReportViewModel> _parentViewModel;
        private bool _selected;

        public EndOfDayCashRegisterReportItemViewModel(NavigationExplorer navigationExplorer, ViewParams viewParams)
        {
            _navigationExplorer = navigationExplorer;
            _viewParams = viewParams;
        }

        /// <summary>
        /// The command is obtained through GetCommand, keyed by this property's expression, and
        /// runs OpenCloseRegister when executed.
        /// </summary>
        public DelegateCommand OpenCloseRegisterCommand
            => GetCommand(() => OpenCloseRegisterCommand, OpenCloseRegister);

        public long? Id
        {
            get => Model.Id;
            set => Model.Id = value;
        }
        public EndOfDayCashRegisterReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<EndOfDayCashRegisterReportViewModel>(value);
        }
        public bool Selected => _selected;
        public string Warehouse => Model.WarehouseName;
        public long? WarehouseId => Model.WarehouseId;
        public string Number => Model.Number;
        public DateTime? Date => Model.OrderDate;
        public string CashRegisterName => Model.CashRegisterName;
        public DateTime? CashRegisterOpenDate => Model.CashRegisterOpenDate;
        public DateTime? CashRegisterCloseDate => Model.CashRegisterCloseDate;
        /// <summary>
        /// A null opening balance reads as 0.00m: a DTO value of null shows 0.00, while 125.50
        /// passes through unchanged.
        /// </summary>
        public decimal CashRegisterOpenBalance => Model.CashRegisterOpenBalance ?? 0.00m;
        public string UserName => Model.UserName;
        public long? UserId => Model.UserId;
        public string ClosedByUserName => Model.ClosedByUserName;
        public decimal? Sales => Model.TotalSales ?? 0.00m;
        public decimal? Returns => Model.ReturnAmount ?? 0.00m;
        public decimal? Discount => Model.DiscountAmount ?? 0.00m;
        public decimal? NetSales => Model.DailyNetSales ?? 0.00m;
        public decimal? Taxes => Model.TaxAmount ?? 0.00m;
        public decimal? Cash => Model.Cash ?? 0.00m;
        public decimal? Check => Model.CheckAmount ?? 0.00m;
        public decimal? CreditCard => Model.CreditCardAmount ?? 0.00m;        
        public decimal? GiftCard => Model.GiftCardAmount ?? 0.00m;
        public decimal? RedeemVoucher => Model.RedeemVoucherAmount ?? 0.00m;
        /// <summary>
        /// Unlike most amounts above, this property and the others that lack the ?? fallback pass
        /// null straight through instead of defaulting to 0.00m.
        /// </summary>
        public decimal? TaxableSales => Model.TotalTaxableSales;
        public decimal? NonTaxableSales => Model.NonTaxableSales;
        public decimal? TaxExemptSale => Model.TaxExemptSale;
        public decimal? GiftCardSales => Model.TotalGiftCards;
        public decimal? OpenBalance => Model.OpenBalance;
        public decimal? OnAccount => Model.Account ?? 0.00m;
        public decimal? AppliedOnAccount => Model.AppliedOnAccount ?? 0.00m;
        
        public decimal? TotalSale => Model.DailyTotalSale ?? 0.00m;

        public decimal? TotalPayment => Model.PaidAmount ?? 0.00m;

        public decimal? Total => Model.DailyTotal ?? 0.00m;
        public decimal? PayOuts => Model.PayOuts;
        public decimal? CashTotal => Model.CashTotal;
        public decimal? DrawCount => Model.DrawCount ?? 0.00m;
        public decimal? Discrepancy => Model.Discrepancy;
        public decimal? TotalDeposit => Model.TotalDeposit;
        public string ChartOfAccount => Model.ChartOfAccount;
        public string BatchNumber => Model.BatchNumber;
        public bool IsCheckNotFound => Model.IsCheckNotFound;

        /// <summary>
        /// Changes only the local flag and raises change notification for Selected. It does not
        /// call ParentViewModel.SelectionChanged, unlike the interface setter below.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);            
        }

        /// <summary>
        /// The explicit interface setter applies the selection, then notifies the parent. With no
        /// parent attached, only the local flag changes.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        /// <summary>
        /// The parameters are written before ShowCloseCashRegisterDialog is called, so they are
        /// already in place when the dialog is requested. ViewMode is set to true on every call,
        /// and the cash register name is passed as the dialog argument.
        /// </summary>
        private void OpenCloseRegister()
        {
            _viewParams["Id"] = Id;
            _viewParams["InputParameter"] = Model.BatchNumber;
            _viewParams["ViewMode"] = true;
            _navigationExplorer.ShowCloseCashRegisterDialog(CashRegisterName);
        }
    }
}
