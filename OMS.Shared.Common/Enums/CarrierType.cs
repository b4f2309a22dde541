/*
 * Lists the carrier kinds a shipment can name, from single carriers to modes such as RateShop or
 * CustomerProvided, each with a Description label. Zero is None, so an unset carrier reads as no
 * carrier.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Numeric values are explicit, so members may be reordered without changing stored values.
    /// </summary>
    public enum CarrierType
    {
        [Description("None")]
        None = 0,
        [Description("USPS")]
        USPS = 1,
        [Description("FedEx")]
        FedEx = 2,
        [Description("UPS")]
        UPS = 3,
        [Description("LTL")]
        LTLShipping = 4,
        [Description("Small Parcel")]
        SmallParcel = 5,
        [Description("Pickup Carrier")]
        PickupCarrier = 6,
        [Description("Delivery Carrier")]
        DeliveryCarrier = 7,
        [Description("Courier")]
        Courier = 8,
        [Description("Economy")]
        Economy = 9,
        [Description("Economy And Delivery")]
        EconomyAndDelivery = 10,

        /// <summary>
        /// USPS (1), IntegratedWithEndiciaUsps (12), IntegratedWithUsps (14) and USPSClassic (25)
        /// are separate values, so a test for USPS alone misses the others.
        /// </summary>
        [Description("Integrated With Dhl")]
        IntegratedWithDhl = 11,
        [Description("Integrated With Endicia Usps")]
        IntegratedWithEndiciaUsps = 12,
        [Description("Integrated With Ups")]
        IntegratedWithUps = 13,
        [Description("Integrated With Usps")]
        IntegratedWithUsps = 14,
        [Description("Stamps")]
        Stamps = 15,
        [Description("Account")]
        Account = 16,
        [Description("Electronic Commerce")]
        ElectronicCommerce = 17,
        [Description("LTL Carrier")]
        LTLCarrier = 18,
        [Description("Manual")]
        Manual = 19,
        [Description("Parcel Carrier")]
        ParcelCarrier = 20,
        [Description("Less Than Truck Load")]
        LessThanTruckLoad = 21,
        [Description("Quote")]
        Quote = 22,
        /// <summary>
        /// Value 23 is not assigned, so a stored 23 casts to an undefined CarrierType.
        /// </summary>
        [Description("Sendle")]
        Sendle = 24,
        [Description("USPS Classic")]
        USPSClassic = 25,
        [Description("Dhl Global Mail")]
        DhlGlobalMail = 26,
        [Description("Estes")]
        Estes = 27,
        [Description("AAA Cooper")]
        AAACooper = 28,
        [Description("Global Tranz")]
        GlobalTranz = 29,
        [Description("Third Party")]
        ThirdParty = 30,
        [Description("Rate Shop")]
        RateShop = 31,
        /// <summary>
        /// Value 32 is also skipped, and 33 is the highest value.
        /// </summary>
        [Description("Customer Provided")]
        CustomerProvided = 33,
    }
}
