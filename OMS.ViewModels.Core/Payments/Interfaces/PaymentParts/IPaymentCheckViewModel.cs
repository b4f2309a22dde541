/*
 * Declares the check payment part, adding check details and its own applied amount to the shared
 * amount, index, enable and removal members.
 */
using OMS.Domain.Models.Payment;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

/// <summary>
/// Check payment part with its check number.
/// </summary>
public interface IPaymentCheckViewModel : IBasePaymentElementViewModel
{
    PaymentCheckModel Model { get; set; }

    decimal? AppliedAmount { get; }

    string CheckNumber { get; set; }

    /// <summary>
    /// A nullable date of the check itself, kept apart from the CreateDate every part inherits.
    /// </summary>
    DateTime? PaymentDate { get; set; }

    string Description { get; set; }

    string ContactName { get; set; }

    string ImagePath { get; set; }
}
