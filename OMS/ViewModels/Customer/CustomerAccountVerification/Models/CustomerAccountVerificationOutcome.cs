/*
 * Carries the result of a verification action: the action taken, its amount, whether it was
 * approved and whether the account stays blocked.
 */
using OMS.ViewModels.Customer.CustomerAccountVerification.Enums;

namespace OMS.ViewModels.Customer.CustomerAccountVerification.Models;

public class CustomerAccountVerificationOutcome
{
    public CustomerAccountVerificationAction Action { get; set; }

    public decimal Amount { get; set; }

    public bool Approved { get; set; }

    public bool StillBlocked { get; set; }
}
