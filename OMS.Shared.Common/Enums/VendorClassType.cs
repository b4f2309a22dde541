/*
 * Vendor classifications.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum VendorClassType
    {
        /// <summary>
        /// None through ClassC take 0 to 3 with Name labels, and None's label is empty. The later
        /// members have explicit values and no Name.
        /// </summary>
        [Name("")]
        None,
        [Name("Class A")]
        ClassA,
        [Name("Class B")]
        ClassB,
        [Name("Class C")]
        ClassC,

        Consignment = 4,
        Factory = 5,
        Regular = 6,
        Temporary = 7,
    }
}
