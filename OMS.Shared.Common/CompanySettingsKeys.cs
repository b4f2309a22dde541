/*
 * Gathers the string keys of company-level settings, each value spelled the same as its constant's
 * name. The comments split them into mail, task forwarding inbox, general, billing and purchase
 * groups. Because these are const, other assemblies embed the values when they are built, so a
 * changed value reaches them only after they are rebuilt.
 */
namespace OMS.Shared.Common

{
    public class CompanySettingsKeys
    {
        // SMTP
        public const string SmtpServer = "SmtpServer";
        /// <summary>
        /// Refer to these constants instead of typing the key text, since a misspelled literal
        /// still compiles.
        /// </summary>
        public const string SmtpPort = "SmtpPort";
        public const string SmtpUsername = "SmtpUsername";
        public const string SmtpPassword = "SmtpPassword";
        public const string SmtpUseSsl = "SmtpUseSsl";
        public const string OutboundEmail = "OutboundEmail";

        /// <summary>
        /// Keys for the task forwarding inbox: an enabled switch, a fallback user id, the IMAP
        /// server and port, and a username, password and SSL flag.
        /// </summary>
        public const string TaskForwardingInboxEnabled = "TaskForwardingInboxEnabled";

        public const string TaskForwardingInboxFallbackUserId = "TaskForwardingInboxFallbackUserId";

        public const string TaskForwardingInboxImapServer = "TaskForwardingInboxImapServer";

        public const string TaskForwardingInboxImapPort = "TaskForwardingInboxImapPort";

        public const string TaskForwardingInboxSmtpUsername = "TaskForwardingInboxSmtpUsername";

        public const string TaskForwardingInboxSmtpPassword = "TaskForwardingInboxSmtpPassword";

        public const string TaskForwardingInboxSmtpUseSsl = "TaskForwardingInboxSmtpUseSsl";

        //general settings
        public const string DropShip = "DropShip";
        public const string Consignment = "Consignment";
        public const string Slogan = "Slogan";
        public const string LogoUrl = "LogoUrl";
        public const string CompanyName = "CompanyName";
        /// <summary>
        /// The billing address is held as five keys (street, state, city, zip code and country),
        /// and the shipping address below repeats the same five parts.
        /// </summary>
        public const string BillingAddress = "BillingAddress";
        public const string BillingAddressState = "BillingAddressState";
        public const string BillingAddressCity = "BillingAddressCity";
        public const string BillingAddressZipCode = "BillingAddressZipCode";
        public const string BillingAddressCountry = "BillingAddressCountry";
        public const string ShippingAddress = "ShippingAddress";
        public const string ShippingAddressState = "ShippingAddressState";
        public const string ShippingAddressCity = "ShippingAddressCity";
        public const string ShippingAddressZipCode = "ShippingAddressZipCode";
        public const string ShippingAddressCountry = "ShippingAddressCountry";
        public const string Email = "Email";
        public const string Website = "Website";
        public const string FederalCompanyId = "FederalCompanyId";
        /// <summary>
        /// Four default-id keys: a location, a general shipping method, and separate customer and
        /// vendor shipping methods.
        /// </summary>
        public const string DefaultLocationId = "DefaultLocationId";
        public const string DefaultShippingMethodId = "DefaultShippingMethodId";
        public const string DefaultCustomerShippingMethodId = "DefaultCustomerShippingMethodId";
        public const string DefaultVendorShippingMethodId = "DefaultVendorShippingMethodId";
        public const string SellingRawMaterials = "SellingRawMaterials";
        public const string CustomerCreditLimit = "CustomerCreditLimit";
        public const string UseSKUForItems = "UseSKUForItems";
        public const string AutoGenerateSKUNumber = "AutoGenerateSKUNumber";
        public const string UseUnitsOfMeasure = "UseUnitsOfMeasure";
        public const string OnItemListShowUomBasedOnSaleOrderSetting = "OnItemListShowUomBasedOnSaleOrderSetting";
        public const string SupportCashRegister = "SupportCashRegister";

        // update billing 
        public const string AutomateShippingProcessAndInvoice = "AutomateShippingProcessAndInvoice";

        public const string DateSelector = "DateSelector";
        public const string PromptForShippingTime = "PromptForShippingTime";
        public const string SOLimit = "SOLimit";
        public const string POLimit = "POLimit";
        public const string EnableShippingTime = "EnableShippingTime";
        public const string RequireCustomerAcknowledgment = "RequireCustomerAcknowledgment";
        public const string UseCustomerAddressOnPo = "UseCustomerAddressOnPo";
        public const string RequireVendorAcknowledgment = "RequireVendorAcknowledgment";
        public const string OverrideByVendorMarkup = "OverrideByVendorMarkup";
        /// <summary>
        /// Parent and child customer keys come in both directions, plus whether the parent's
        /// payment settings are shared with its children.
        /// </summary>
        public const string AssociateParentCustomerWithChildInformation = "AssociateParentCustomerWithChildInformation";
        public const string AssociateChildCustomerWithParentInformation = "AssociateChildCustomerWithParentInformation";
        public const string ShareParentCustomerPaymentSettingsToChild = "ShareParentCustomerPaymentSettingsToChild";

        /// <summary>
        /// There are separate PDF-by-email switches for SO and for PO.
        /// </summary>
        public const string SendPdfViaEmailOnSo = "SendPdfViaEmailOnSo";
        public const string SendPdfViaEmailOnPo = "SendPdfViaEmailOnPo";
        public const string RequiredTruckType = "RequiredTruckType";
        public const string RequiredShippingDateTime = "RequiredShippingDateTime";
        public const string ItemNameDisplayMode = "ItemNameDisplayMode";
        public const string UpdateListCostAtVendorSubmission = "UpdateListCostAtVendorSubmission";
        public const string TermsAndConditionsTemplate = "TermsAndConditionsTemplate";
        //Purchase
        public const string RemindDaysBefore = "RemindDaysBefore";
        public const string PromptPrintReceiptLabel = "PromptPrintReceiptLabel";
        public const string CreateOrderForParentCustomers = "CreateOrderForParentCustomers";
        public const string DefaultWarehouseId = "DefaultWarehouseId";
        public const string ReminderPeriod = "ReminderPeriod";
        public const string SuggestPoDefaultForecastYears = "SuggestPoDefaultForecastYears";
        public const string OutboundHandlingUnitType = "OutboundHandlingUnitType";
    }
}
