namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    // True when the server lifted the shipping restriction, false when there was nothing to lift.
    public class ShippingRestrictionOverrideResult
    {
        public bool Value { get; set; }
    }
}
