using OMS.Models.Shared.CustomerCredit;

namespace OMS.Remote.Services.Orders.CustomerCredit;

/// <summary>
/// Outcome of a customer credit update: the new versions when it succeeded, the error when it did
/// not.
/// </summary>
public class CustomerCreditUpdateResponse
{
  public bool IsSuccessful { get; set; }

  public CustomerCreditUpdateResultDto Data { get; set; }

  public Exception Exception { get; set; }
}
