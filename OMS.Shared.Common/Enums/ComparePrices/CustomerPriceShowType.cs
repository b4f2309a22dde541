/*
 * Lists the price views offered for comparison, each with Name and Description labels. Values run
 * implicitly 0 to 7, then 9 and 10.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.ComparePrices
{
    /// <summary>
    /// None is zero and the default choice.
    /// </summary>
    public enum CustomerPriceShowType
    {
        [Description("None")]
        [Name("None")]
        None,

        [Description("Vendor Total")]
        [Name("Vendor Total")]
        VendorTotal,

        [Description("List Cost")]
        [Name("List Cost")]
        ListCost,

        [Description("Last Cost")]
        [Name("Last Cost")]
        LastCost,

        [Description("Customer Rate")]
        [Name("Customer Rate")]
        CustomerRate,

        /// <summary>
        /// LastListCost is 5, and its label joins two views with an ampersand.
        /// </summary>
        [Description("Last & List Cost")]
        [Name("Last & List Cost")]
        LastListCost,

        [Description("Customer Rate & List Cost")]
        [Name("Customer Rate & List Cost")]
        CustomerRateAndListCost,

        /// <summary>
        /// Name is "UpdateDate" without a space, unlike the Description.
        /// </summary>
        [Description("Update Date")]
        [Name("UpdateDate")]
        UpdateDate,

        /// <summary>
        /// SelectedIndex is pinned to 9, leaving 8 without a member, and it is the only member here
        /// marked [Ignore].
        /// </summary>
        [Name("Selected Index")]
        [Description("Selected Index")]
        [Ignore]
        SelectedIndex = 9,
        /// <summary>
        /// ExtendedCost at 10 is the highest value.
        /// </summary>
        [Description("Extended Cost")]
        [Name("Extended Cost")]
        ExtendedCost = 10,
    }
}
