/*
 * Pairs the id from IdModel with a password string.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer;

public class CustomerContract : IdModel
{
    public string Password { get; set; }
}
