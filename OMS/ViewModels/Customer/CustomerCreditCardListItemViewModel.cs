/*
 * List entry for a customer credit card. Most properties are read-only projections of the
 * underlying CustomerCreditCardModel and raise no notification of their own. CoverageStatus is the
 * only value held by the view model itself and the only one that notifies on change. ToString
 * returns DisplayName, so controls that render items as text show that name.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer;

public class CustomerCreditCardListItemViewModel : EditViewModel<CustomerCreditCardModel>
{
    /// <summary>
    /// Null until it is assigned from outside, which means no status has been set.
    /// </summary>
    private CardMerchantReadinessStatus? _coverageStatus;

    public CustomerCreditCardListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public long? Id => Model.Id;

    public CardMerchantReadinessStatus? CoverageStatus { get => _coverageStatus; set => SetProperty(() => CoverageStatus, ref _coverageStatus, value); }

    public string DisplayName => Model.DisplayName;

    public string CreditCardMonth => Model.CreditCardMonth;

    public string CreditCardYear => Model.CreditCardYear;

    public CreditCardTypes CardType => Model.CreditCardType;

    public override string ToString() => DisplayName;
}
