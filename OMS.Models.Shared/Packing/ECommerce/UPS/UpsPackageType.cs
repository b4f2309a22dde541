/*
 * Lists UPS package types, each pairing a numeric member with a two-character CustomCode and a
 * Description label. None is zero and carries no code.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Packing.ECommerce.UPS
{
    public enum UpsPackageType
    {
        None = 0, // By API request we needed "None" value on US ShipTo use case, we need to enter PackType with if it's amount > 0, or we keep it empty if amount = 0
        [CustomCode("01")] [Description("UPS Letter")] UPSLetter = 1,
        [CustomCode("02")] [Description("Customer Supplied Package")] CustomerSuppliedPackage = 2,
        [CustomCode("03")] [Description("Tube")] Tube = 3,
        [CustomCode("04")] [Description("PAK")]  PAK = 4,
        /// <summary>
        /// From here the codes skip ahead (21, 24, 25, 30) and no longer track the enum value, so
        /// read the CustomCode rather than formatting the number.
        /// </summary>
        [CustomCode("21")] [Description("UPS Express Box")] UPSExpressBox = 5,
        /// <summary>
        /// Code 24 belongs to the 25 kg box and code 25 to the 10 kg box, so take each code from
        /// its attribute and not from the order of the names.
        /// </summary>
        [CustomCode("24")] [Description("UPS 25KG Box")] UPS25KGBox = 6,
        [CustomCode("25")] [Description("UPS 10KG Box")] UPS10KGBox = 7,
        [CustomCode("30")] [Description("Pallet")] Pallet = 8,
        /// <summary>
        /// Codes 2a to 2c contain letters, so CustomCode values cannot be parsed as integers.
        /// </summary>
        [CustomCode("2a")] [Description("Small Express Box")] SmallExpressBox = 9,
        [CustomCode("2b")] [Description("Medium Express Box")] MediumExpressBox = 10,
        [CustomCode("2c")] [Description("Large Express Box")] LargeExpressBox = 11,
        [CustomCode("56")] [Description("Flats")] Flats = 12,
        [CustomCode("57")] [Description("Parcels")] Parcels = 13,
        [CustomCode("58")] [Description("BPM")] BPM = 14,
        [CustomCode("59")] [Description("First Class")] FirstClass = 15,
        [CustomCode("60")] [Description("Priority")] Priority = 16,
        [CustomCode("61")] [Description("Machineables")] Machineables = 17,
        [CustomCode("62")] [Description("Irregulars")] Irregulars = 18,
        [CustomCode("63")] [Description("Parcel Post")] ParcelPost = 19,
        [CustomCode("64")] [Description("BPM Parcel")] BPMParcel = 20,
        [CustomCode("65")] [Description("Media Mail")] MediaMail = 21,
        [CustomCode("66")] [Description("BPM Flat")] BPMFlat = 22,
        [CustomCode("67")] [Description("Standard Flat")] StandardFlat = 23
    }
}
