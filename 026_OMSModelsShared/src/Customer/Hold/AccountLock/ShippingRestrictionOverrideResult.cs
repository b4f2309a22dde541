namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    // Written from its caller (the ship order quick view's shipping override); not in the first commit.
    // True when the server lifted the shipping restriction, false when there was nothing to lift.
    public class ShippingRestrictionOverrideResult
    {
        public bool Value { get; set; }
    }
}
