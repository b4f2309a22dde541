/*
 * Enumerates package shapes for USPS requests, each with a Description used as its display label.
 * Unlike the UPS and FedEx lists, members carry no CustomCode. Values run without gaps from 0 to
 * 38.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Packing.ECommerce.USPS
{
    /// <summary>
    /// Enum Type Of Package for USPS API
    /// </summary>
    public enum UspsPackageType
    {
        /// <summary>
        /// Unknown is zero, so an unset or default value reads as Unknown rather than as a real
        /// package shape.
        /// </summary>
        [Description("Unknown")] Unknown = 0,
        [Description("Postcard")] Postcard = 1,
        [Description("Letter")] Letter = 2,
        /// <summary>
        /// The member name keeps a lowercase "or"; the Description holds the readable form.
        /// </summary>
        [Description("Large Envelope or Flat")] LargeEnvelopeorFlat = 3,
        [Description("Thick Envelope")] ThickEnvelope = 4,
        [Description("Package")] Package = 5,
        [Description("Flat Rate Box")] FlatRateBox = 6,
        [Description("Small Flat Rate Box")] SmallFlatRateBox = 7,
        [Description("Large Flat Rate Box")] LargeFlatRateBox = 8,
        [Description("Flat Rate Envelope")] FlatRateEnvelope = 9,
        [Description("Flat Rate Padded Envelope")] FlatRatePaddedEnvelope = 10,
        [Description("Large Package")] LargePackage = 11,
        [Description("Oversized Package")] OversizedPackage = 12,
        [Description("Regional Rate Box A")] RegionalRateBoxA = 13,
        [Description("Regional Rate Box B")] RegionalRateBoxB = 14,
        [Description("Legal Flat Rate Envelope")] LegalFlatRateEnvelope = 15,
        [Description("Regional Rate Box C")] RegionalRateBoxC = 16,
        /// <summary>
        /// The four OpenAndDistribute members, 17 to 20, are tray and tub boxes whose labels keep
        /// the joined word.
        /// </summary>
        [Description("OpenAndDistribute Half Tray Box")] OpenAndDistributeHalfTrayBox = 17,
        [Description("OpenAndDistribute Full Tray Box")] OpenAndDistributeFullTrayBox = 18,
        [Description("OpenAndDistribute EMM Tray Box")] OpenAndDistributeEMMTrayBox = 19,
        [Description("OpenAndDistribute Flat Tub Tray Box")] OpenAndDistributeFlatTubTrayBox = 20,
        [Description("Express Envelope")] ExpressEnvelope = 21,
        [Description("Documents")] Documents = 22,
        [Description("Envelope")] Envelope = 23,
        [Description("Pak")] Pak = 24,
        /// <summary>
        /// C# names cannot begin with a digit, so the 10 kg and 25 kg boxes take an Item prefix
        /// that their labels drop.
        /// </summary>
        [Description("10 KG Box")] Item10KGBox = 25,
        [Description("25 KG Box")] Item25KGBox = 26,
        [Description("Express Box Large")] ExpressBoxLarge = 27,
        [Description("Express Box Medium")] ExpressBoxMedium = 28,
        [Description("Express Box Small")] ExpressBoxSmall = 29,
        [Description("Tube")] Tube = 30,
        /// <summary>
        /// The One Rate members form the block 31 to 37. Every value is explicit, so a new member
        /// needs its own unused number: two members sharing a number cannot be told apart when an
        /// integer is converted back.
        /// </summary>
        [Description("One Rate Envelope")] OneRateEnvelope = 31,
        [Description("One Rate Small Box")] OneRateSmallBox = 32,
        [Description("One Rate Medium Box")] OneRateMediumBox = 33,
        [Description("One Rate Large Box")] OneRateLargeBox = 34,
        [Description("One Rate Extra Large Box")] OneRateExtraLargeBox = 35,
        [Description("One Rate Pak")] OneRatePak = 36,
        [Description("One Rate Tube")] OneRateTube = 37,
        [Description("Box")] Box = 38
    }
}
