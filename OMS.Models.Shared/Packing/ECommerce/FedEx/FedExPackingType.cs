/*
 * Lists the FedEx packaging choices, each tagged with a CustomCode string and a Description
 * display label. Numbering starts at 1, so the default zero matches no packaging. The numeric
 * values and the CustomCode strings are independent, so renumbering a member leaves its code
 * unchanged.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Packing.ECommerce.FedEx
{
    public enum FedExPackingType
    {
        [CustomCode("YOUR_PACKAGING")] 
        [Description("Your Packaging")] 
        YourPackaging = 1,
        /// <summary>
        /// The member name says envelope but its label reads FedEx Letter, so code and label text
        /// come from the attributes and not from the name.
        /// </summary>
        [CustomCode("FEDEX_ENVELOPE")] 
        [Description("FedEx Letter")] 
        FedexEnvelope = 2,
        [CustomCode("FEDEX_BOX")]
        [Description("FedEx Box")]
        FedexBox = 3,
        [CustomCode("FEDEX_SMALL_BOX")]
        [Description("FedEx® Small Box")]
        FedexSmallBox = 4,
        [CustomCode("FEDEX_MEDIUM_BOX")]
        [Description("FedEx® Medium Box")]
        FedexMediumBox = 5,
        [CustomCode("FEDEX_LARGE_BOX")]
        [Description("FedEx® Large Box")]
        FedexLargeBox = 6,
        [CustomCode("FEDEX_EXTRA_LARGE_BOX")]
        [Description("FedEx® Extra Large Box")]
        FedexExtraLargeBox = 7,
        [CustomCode("FEDEX_10KG_BOX")]
        [Description("FedEx® 10kg Box")]
        Fedex10KgBox = 8,
        [CustomCode("FEDEX_25KG_BOX")]
        [Description("FedEx® 25kg Box")]
        Fedex25KgBox = 9,
        [CustomCode("FEDEX_PAK")]
        [Description("FedEx® Pak")]
        FedexPak = 10,
        [CustomCode("FEDEX_TUBE")]
        [Description("FedEx® Tube")]
        FedexTube = 11,
    }
}
