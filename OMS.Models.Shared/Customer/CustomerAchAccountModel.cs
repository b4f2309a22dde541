/*
 * Holds a customer's bank account number, routing number and name on account, keyed by a Guid that
 * is created with each new instance.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer;

public class CustomerAchAccountModel : BaseDto
{
    /// <summary>
    /// Every new instance gets a fresh Guid, so two unsaved accounts can be told apart before
    /// either has an Id; the public setter can still replace it afterwards.
    /// </summary>
    public CustomerAchAccountModel()
    {
        InternalIdentifier = Guid.NewGuid();
    }
    public Guid InternalIdentifier { get; set; }

    public long? CustomerId { get; set; }
    public string AccountNumber { get; set; }
    public string RoutingNumber { get; set; }
    public string NameOnAccount { get; set; }

    /// <summary>
    /// The display text is the word Check followed by the account number. For example, 12345 gives
    /// "Check 12345", and a null number gives "Check ".
    /// </summary>
    public override string ToString()
    {
        return "Check " + AccountNumber;
    }
}
