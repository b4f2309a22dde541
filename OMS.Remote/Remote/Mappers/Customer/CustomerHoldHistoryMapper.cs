/*
 * Converts customer hold records between remote DTOs and shared client models, both ways for hold
 * history and one way for hold-on info. Each Map overload copies fields one to one into a new
 * object, and the class keeps no state.
 */
using System.Collections.Generic;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Hold;
using OMS.Resources;

namespace OMS.Remote.Mappers.Customer
{
  public class CustomerHoldHistoryMapper
  {
    /// <summary>
    /// Besides copying, it sets OnHoldState to the localized locked text when IsOnHold is true and
    /// to the unlocked text otherwise.
    /// </summary>
    public CustomerHoldHistoryModel Map(CustomerHoldHistoryDto contract)
    {
      return new CustomerHoldHistoryModel()
      {
        Id = contract.Id,
        CreateDate = contract.CreateDate,
        CustomerId = contract.CustomerId,
        Reason = contract.Reason,
        UserId = contract.UserId,
        UserName = contract.UserName,
        IsOnHold = contract.IsOnHold,
        OnHoldState = contract.IsOnHold ? Dictionary.t_accountLocked : Dictionary.t_accountUnlocked
      };
    }

    /// <summary>
    /// OnHoldState is not copied back, so only IsOnHold carries the hold flag to the DTO.
    /// </summary>
    public CustomerHoldHistoryDto Map(CustomerHoldHistoryModel model)
    {
      return new CustomerHoldHistoryDto()
      {
        Id = model.Id,
        CreateDate = model.CreateDate,
        CustomerId = model.CustomerId,
        Reason = model.Reason,
        UserId = model.UserId,
        UserName = model.UserName,
        IsOnHold = model.IsOnHold
      };
    }

    public CustomerHoldOnInfoModel Map(CustomerHoldOnInfoDto contract)
    {
      // A null contract becomes an empty DTO, so the caller gets a model with default values
      // rather than a null dereference.
      if (contract == null)
      {
        contract = new CustomerHoldOnInfoDto();
      }

      return new CustomerHoldOnInfoModel()
      {
        Id = contract.Id,
        HoldOnReason = contract.HoldOnReason,
        HoldOnReasons = contract.HoldOnReasons,
        ManualHoldReason = contract.ManualHoldReason,
        OverCreditLimit = contract.OverCreditLimit,
        OpenSoAmount = contract.OpenSoAmount,
        OpenInvoicesAmount = contract.OpenInvoicesAmount,
        CreditLimit = contract.CreditLimit,
        PastDue = contract.PastDue,
        AccountPastDue = contract.AccountPastDue,
        PastDueLeftDays = contract.PastDueLeftDays,
        IgnorePastDue = contract.IgnorePastDue
      };
    }
  }
}
