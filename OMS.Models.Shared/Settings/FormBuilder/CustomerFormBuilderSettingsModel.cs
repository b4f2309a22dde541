/*
 * Carries three FormBuilderSettingsItemModel values, one each for terms-and-conditions,
 * payment-terms and sale-order-area settings.
 */
namespace OMS.Models.Shared.Settings.FormBuilder
{
    public class CustomerFormBuilderSettingsModel
    {
        public FormBuilderSettingsItemModel TermsAndConditionsQuestion { get; set; }
        public FormBuilderSettingsItemModel PaymentTermsQuestion { get; set; }
        public FormBuilderSettingsItemModel SaleOrderArea { get; set; }
    }
}
