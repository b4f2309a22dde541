/*
 * Contract for the credit part of a payment. It belongs to a parent payment view model, lists free
 * payment rows, and exposes the open balance, credit amount, order total and applied amount.
 * Credits can be applied automatically for an amount, restored from saved amounts or lowered to a
 * new amount. The data can be reloaded for an owner and user type, possibly anonymous, and then
 * reset, cleared or destroyed.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

namespace OMS.ViewModels.Core.Payments.Interfaces
{
    public interface ICreditPaymentsViewModel
    {
        IPaymentViewModel ParentViewModel { get; set; }
        ObservableRangeCollection<IFreePaymentViewModel> Items { get; set; }
        decimal OpenBalance { get; }
        decimal CreditAmount { get; }
        decimal GetNewApplyedAmount();
        decimal? AmountApplied { get; set; }
        decimal OrderTotal { get; }
        ChartOfAccountShortInfoDto VendorBankChartOfAccount { get; set; }
        bool IsConfirmationPopupOpened { get; set; }
        bool HasChanges { get; set; }
        bool CanValidateCustomer { get; set; }
        Task Initialize();
        Task ReloadData(long? ownerId, UserType userType, bool isAnonymous = false);
        void RaiseCanExecuteChanged();
        void RaisePropertiesChanged();
        void ApplySavedAmounts();
        void TryAutoApply(decimal amount);
        void Reset();
        void Clear();
        void SaveAmountOnInit();
        void DecreaseApplyedAmount(decimal newAmount);
        void Destroy();
        void CheckSelection();
    }
}
