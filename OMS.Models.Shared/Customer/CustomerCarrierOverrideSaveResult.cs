/*
 * Reports the outcome of saving a carrier override: Saved wraps the stored item with Success set
 * to true, and Rejected carries only a message with Success set to false and Override left null.
 */
namespace OMS.Models.Shared.Customer;

public class CustomerCarrierOverrideSaveResult
{
    public bool Success { get; set; }
    public string Message { get; set; }
    public CustomerCarrierOverrideDto Override { get; set; }

    /// <summary>
    /// Message stays null on success.
    /// </summary>
    public static CustomerCarrierOverrideSaveResult Saved(CustomerCarrierOverrideDto item)
    {
        return new CustomerCarrierOverrideSaveResult { Success = true, Override = item };
    }

    public static CustomerCarrierOverrideSaveResult Rejected(string message)
    {
        return new CustomerCarrierOverrideSaveResult { Success = false, Message = message };
    }
}
