/*
 * Settings model for an ecommerce ship-order label, with one FormBuilderSettingsItemModel per
 * field. Each property carries a DescriptionAttribute caption, such as "Order #" or "Qty". The
 * class does not override the base model's empty InitAdditionalSettings, so calling it adds
 * nothing here. Every property stays null until a caller assigns it.
 */
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types
{
    public class EcommerceShipOrderLabelFormBuilderSettingsModel : FormBuilderSettingsBaseModel
    {
        [Description("Order #")]
        public FormBuilderSettingsItemModel OrderNumber { get; set; }

        [Description("Date")]
        public FormBuilderSettingsItemModel Date { get; set; }

        [Description("Customer PO #")]
        public FormBuilderSettingsItemModel CustomerPo { get; set; }

        [Description("Invoice #")]
        public FormBuilderSettingsItemModel InvoiceNumber { get; set; }

        [Description("Vendor PO #")]
        public FormBuilderSettingsItemModel VendorPoNumber { get; set; }

        [Description("Package Type")]
        public FormBuilderSettingsItemModel PackageType { get; set; }

        [Description("Ship To")]
        public FormBuilderSettingsItemModel ShipTo { get; set; }

        [Description("Order Information")]
        public FormBuilderSettingsItemModel OrderInformation { get; set; }

        [Description("Memo")]
        public FormBuilderSettingsItemModel Memo { get; set; }

        [Description("Terms & Conditions")]
        public FormBuilderSettingsItemModel TermsAndConditions { get; set; }

        /// <summary>
        /// ItemName and ManufacturerPartNumber are the only two properties here marked with
        /// FormBuilderItemSettings, both with interferenceSupport set to true; every other field
        /// has only a caption.
        /// </summary>
        [Description("Item")]
        [FormBuilderItemSettings(interferenceSupport: true)]
        public FormBuilderSettingsItemModel ItemName { get; set; }

        [Description("SKU")]
        public FormBuilderSettingsItemModel Sku { get; set; }

        /// <summary>
        /// This property is named Description and its caption is also "Description", but the name
        /// and the attribute are separate things.
        /// </summary>
        [Description("Description")]
        public FormBuilderSettingsItemModel Description { get; set; }

        [Description("MP #")]
        [FormBuilderItemSettings(interferenceSupport: true)]
        public FormBuilderSettingsItemModel ManufacturerPartNumber { get; set; }

        [Description("Qty")]
        public FormBuilderSettingsItemModel Qty { get; set; }

        [Description("Location")]
        public FormBuilderSettingsItemModel Location { get; set; }
    }

}
