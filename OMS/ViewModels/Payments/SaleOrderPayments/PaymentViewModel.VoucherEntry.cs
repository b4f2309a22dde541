/*
 * Applies a voucher number entered or scanned on the payment view. It looks the voucher up by
 * number and, on success, fills the voucher fields and a proposed voucher amount, then clears the
 * search query.
 */
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Payment;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;


namespace OMS.ViewModels.Payments.SaleOrderPayments;

public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
{
    private async Task<bool> AddVoucher(string number)
    {
        // An empty number clears the current voucher fields first. CheckScanValue then decides
        // whether a lookup happens.
        if (string.IsNullOrEmpty(number))
        {
            VoucherId = null;
            VoucherNumber = null;
            VoucherWarehouse = null;
            VoucherExpirationDate = null;
        }
        if (ItemSearchHelper.CheckScanValue(number, out number))
        {
            ScanCardFocused = false;

            var voucher = await _voucherService.GetByNumber(number);

            if (voucher == null)
            {
                // Voucher not found: the search box is cleared and scan focus restored for another
                // try, and false is returned.
                _searchVoucherQuery = null;
                RaisePropertyChanged(() => SearchVoucherQuery);

                ScanCardFocused = true;
                return false;
            }

            Validate(() => VoucherAmount);
            RaiseErrorsChanged();

            VoucherId = voucher.Id;
            RaisePropertyChanged(() => VoucherId);

            // When the voucher is worth less than the amount due, only its unused balance is
            // proposed. For example, a voucher of 50 against 80 due, with 20 already on the same
            // voucher in Vouchers, gives 50 - 20 = 30.
            if (voucher.Amount != null && AmountDue > voucher.Amount)
            {
                var assignedVoucherAmount = Vouchers?
                    .Where(x => x.VoucherId == voucher.Id)
                    .Sum(x => x.Amount);

                VoucherAmount = voucher.Amount - assignedVoucherAmount ?? 0.0m;
            }
            else
            {
                // A voucher with no amount, or one that covers the amount due, takes the whole
                // amount due.
                VoucherAmount = AmountDue;
            }

            VoucherNumber = voucher.Number;
            VoucherBalance = voucher.Amount;
            VoucherWarehouse = voucher.Warehouse;
            VoucherExpirationDate = voucher.ExpirationDate;
            _searchVoucherQuery = null;
            RaisePropertyChanged(() => SearchVoucherQuery);
            return true;
        }
        return false;
    }
}
