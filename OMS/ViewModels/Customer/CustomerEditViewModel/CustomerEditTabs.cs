/*
 * Customer edit tabs, numbered implicitly from 0 in declaration order.
 */
namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public enum CustomerEditTabs
    {
        General,
        PaymentSettings,
        OrderTemSettings,
        SalesTaxSettings,
        CarrierInfo,
        Items,
        AdditionalInfo,
        ContactCard,
        ContactGroup,
        EmailTemplateSettings,
        /// <summary>
        /// OrderNumberSettings is 10, and the documented numbers 11 to 15 on the entries after it
        /// only hold while no member is inserted above them.
        /// </summary>
        OrderNumberSettings,

        /// <summary>
        /// 11
        /// </summary>
        CustomerInfo,

        /// <summary>
        /// 12
        /// </summary>
        SalesHistory,

        /// <summary>
        /// 13
        /// </summary>
        PopularItems,

        /// <summary>
        /// 14
        /// </summary>
        PricingSettings,

        /// <summary>
        /// 15
        /// </summary>
        Notes
    }
}
