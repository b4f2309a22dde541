/*
 * Presents one payment term of an order. Name, deposit flag and percent are read straight from the
 * wrapped DTO on each access. Amount, deposit due, paid amount and last paid date are stored here
 * through SetProperty and are set by outside code.
 */
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using MireDex.Client.Utils;

namespace OMS.ViewModels.TransactionPanel
{
    public class TransactionOrderPaymentTermSettingsViewModelItem : EditViewModel<OrderPaymentTermSettingItemDto>
    {
        private decimal _amount;
        private decimal? _paidAmount;
        private DateTime? _lastPaidDate;
        private decimal? _depositDue;
        
        public TransactionOrderPaymentTermSettingsViewModelItem(
            IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public string Name => Model.Name;

        public bool IsDeposit => Model.IsDeposit;

        public decimal Percent => Model.PercentAmount;

        public decimal Amount { get => _amount; set => SetProperty(() => Amount, ref _amount, value); }

        public decimal? DepositDue { get => _depositDue; set => SetProperty(() => DepositDue, ref _depositDue, value); }

        public decimal? PaidAmount { get => _paidAmount; set => SetProperty(() => PaidAmount, ref _paidAmount, value); }

        public DateTime? LastPaidDate { get => _lastPaidDate; set => SetProperty(() => LastPaidDate, ref _lastPaidDate, value); }

        /// <summary>
        /// A null or zero paid amount never counts as fully paid, even when Amount is 0. For
        /// example, with Amount 100, a paid amount of 100 or 120 gives true, 99 gives false, and 0
        /// with Amount 0 gives false.
        /// </summary>
        public bool IsFullyPaid => PaidAmount != null && PaidAmount != 0 && PaidAmount >= Amount;
    }
}
