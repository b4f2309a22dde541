/*
 * Holds the inputs for creating a customer order number: the business object's type and state, an
 * optional base type, and the current and previous customer ids with the previous number.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Customer;

public class CreateCustomerOrderNumberModel
{
    public BusinessObjectType BusinessObjectType { get; set; }
    public BusinessObjectState BusinessObjectState { get; set; }
    public BusinessObjectType? BaseType { get; set; }
    public long? CustomerId { get; set; }
    public long? PreviousCustomerId { get; set; }
    public string PreviousNumber { get; set; }
}
