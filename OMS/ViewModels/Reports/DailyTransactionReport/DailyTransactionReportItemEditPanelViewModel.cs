/*
 * Shows one daily transaction report row for editing and writes it back. InitData loads the row by
 * id through the daily transaction service and hands it to the base panel as Model. The read-only
 * properties then mirror Model's figures, and all of them read null while Model is null. Save maps
 * Model into a save contract and sends it as a single-item bulk save, and only after that succeeds
 * does the base panel finish its own save; ClearDataInternal drops Model.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Remote.Services.Reports;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.DailyTransactionReport
{
    /// <summary>
    /// Model comes from the base panel, and every property below is get-only, so the values saved
    /// are whatever Model holds at save time.
    /// </summary>
    public class DailyTransactionReportItemEditPanelViewModel: DetailedPanelViewModel<DailyTransactionEditItemDto>
    {
        #region Fields
        
        private readonly DailyTransactionService _dailyTransactionService;

        #endregion

        #region Constructor
        
        public DailyTransactionReportItemEditPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, DailyTransactionService dailyTransactionService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _dailyTransactionService = dailyTransactionService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each property passes one Model value straight through and gives null when Model is null;
        /// DailyTotalSales reads Model.DailyTotalSale.
        /// </summary>
        public string TitleNumber => Model?.Number;

        public decimal? Cash => Model?.Cash;

        public decimal? CheckAmount => Model?.CheckAmount;

        public decimal? CreditCardAmount => Model?.CreditCardAmount;

        public decimal? GiftCardAmount => Model?.GiftCardAmount;

        public decimal? TotalGiftCards => Model?.TotalGiftCards;

        public decimal? DailyTotalPayment => Model?.DailyTotalPayment;

        public decimal? DailyNetSales => Model?.DailyNetSales;

        public decimal? TaxExemptSale => Model?.TaxExemptSale;

        public decimal? TotalTaxableSales => Model?.TotalTaxableSales;

        public decimal? NonTaxableSales => Model?.NonTaxableSales;

        public decimal? TaxAmount => Model?.TaxAmount;

        public decimal? ReturnAmount => Model?.ReturnAmount;

        public decimal? Total => Model?.Total;

        public decimal? DailyOnAccount => Model?.DailyOnAccount;

        public decimal? AppliedOnAccount => Model?.AppliedOnAccount;

        public decimal? DiscountAmount => Model?.DiscountAmount;

        public decimal? TotalSales => Model?.TotalSales;

        public decimal? DailyTotalSales => Model?.DailyTotalSale;

        public decimal? RedeemVoucherAmount => Model?.RedeemVoucherAmount;

        public decimal? TotalVoucherSales => Model?.TotalVoucherSales;

        public decimal? TotalCogs => Model?.TotalCogs;

        #endregion

        #region Methods
        
        protected override async Task InitData(object param)
        {
            // param must be a boxed long: unboxing null throws NullReferenceException and any
            // other boxed type throws InvalidCastException, both before anything is loaded.
            var orderType = (long)param;
            InitModel(await _dailyTransactionService.LoadByIdAsync(orderType));
            // The properties above are computed from Model, so they are signalled to refresh
            // together once the new Model is set.
            RaisePropertiesChanged();
        }

        protected override async Task Save()
        {
            // With nothing loaded, or after ClearDataInternal, there is nothing to save, and the
            // busy state is left untouched.
            if (Model is null)
            {
                return;
            }

            try
            {
                Wait(true);

                // The base save runs only after the service save succeeds. A failed save or an
                // exception skips it but still resets the wait state.
                if (!await _dailyTransactionService.BulkSave(new[] { GetSaveModel() }))
                {
                    return;
                }

                await base.Save();
            }
            finally
            {
                Wait(false);
            }
        }

        protected override void ClearDataInternal()
        {
            // With Model null, every property above reads null and Save returns at once.
            Model = null;
        }

        private SaveDailyTransactionReportContract GetSaveModel()
        {
            // Nine amounts fall back to 0 when Model leaves them null (Cash null becomes 0M, for
            // example), while TotalPayment, Total, the tax-split sales, on-account, discount, COGS
            // and voucher figures keep their nulls. OrderDate must be set, because .Value on a
            // null date throws InvalidOperationException. EditedFromEditForm is always true when
            // saving from this panel.
            return new SaveDailyTransactionReportContract
            {
                WarehouseId = Model.WarehouseId,
                CustomerId = Model.CustomerId,
                Date = Model.OrderDate.Value,
                Cash = Model.Cash ?? 0M,
                Check = Model.CheckAmount ?? 0M,
                CreditCard = Model.CreditCardAmount ?? 0M,
                GiftCard = Model.GiftCardAmount ?? 0M,
                GiftCardSales = Model.TotalGiftCards ?? 0M,
                TotalPayment = Model.DailyTotalPayment,
                NetSales = Model.DailyNetSales ?? 0M,
                TaxExemptSale = Model.TaxExemptSale,
                TaxableSales = Model.TotalTaxableSales,
                NonTaxableSales = Model.NonTaxableSales,
                Taxes = Model.TaxAmount ?? 0M,
                Returns = Model.ReturnAmount ?? 0M,
                Total = Model.Total,
                OnAccount = Model.DailyOnAccount,
                AppliedOnAccount = Model.AppliedOnAccount,
                Discount = Model.DiscountAmount,
                Sales = Model.TotalSales ?? 0M,
                TotalCogs = Model.TotalCogs,
                Voucher = Model.RedeemVoucherAmount,
                VoucherSales = Model.TotalVoucherSales,
                EditedFromEditForm = true,
                SyncType = Model.SyncType
            };
        }

        #endregion
    }
}
