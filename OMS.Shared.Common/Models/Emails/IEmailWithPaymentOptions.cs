/*
 * Email model part that holds the amount due, which may be null.
 */
namespace OMS.Shared.Common.Models.Emails;

public interface IEmailWithPaymentOptions
{
    decimal? AmountDue { get; set; }
}
