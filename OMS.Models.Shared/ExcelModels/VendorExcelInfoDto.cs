/*
 * One vendor row from an Excel import, with the billing and shipping parts kept as separate
 * columns. ShippingAddress and BillingAddress are computed on every read. When all five parts of
 * an address are blank they return an empty string. Otherwise they pass the parts to
 * AddressHelper.FormatOrderAddress with the country fixed to US. ExistingId, the Qb fields and
 * Error with ErrorReason sit beside the imported values.
 */
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ExcelModels
{
    public class VendorExcelInfoDto
    {
        public long? ExistingId { get; set; }
        public string CompanyName { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string VendorType { get; set; }
        public string BillingAddressLine1 { get; set; }
        public string BillingAddressLine2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string ShippingAddressLine1 { get; set; }
        public string ShippingAddressLine2 { get; set; }
        public string ShippingCity { get; set; }
        public string ShippingState { get; set; }
        public string ShippingZip { get; set; }
        public string WorkPhone { get; set; }
        public string MobilePhone { get; set; }

        public string Email { get; set; }
        public string CCEmails { get; set; }
        public bool EmailNotification { get; set; }
        public string PaymentTerm { get; set; }
        public bool Consignment { get; set; }
        public bool CashPayout { get; set; }
        public string Notes { get; set; }

        public string QbId { get; set; }
        public string QbSyncToken { get; set; }

        public bool Error { get; set; }

        public string ErrorReason { get; set; }


        public string ShippingAddress
        {
            get
            {
                // IsNullOrWhiteSpace treats null, "" and spaces alike, so a row whose shipping
                // parts are only spaces yields an empty string, not a formatted address.
                if (string.IsNullOrWhiteSpace(ShippingAddressLine1)
                    && string.IsNullOrWhiteSpace(ShippingAddressLine2)
                    && string.IsNullOrWhiteSpace(ShippingCity)
                    && string.IsNullOrWhiteSpace(ShippingState)
                    && string.IsNullOrWhiteSpace(ShippingZip)
                   )
                {
                    return string.Empty;
                }

                // One non-blank part is enough to format: a row with only ShippingZip set still
                // calls the formatter, and the other parts are passed as they are, including null.
                return AddressHelper.FormatOrderAddress(new OrderAddressDto
                {
                    Address1 = ShippingAddressLine1,
                    Address2 = ShippingAddressLine2,
                    Country = "US",
                    City = ShippingCity,
                    State = ShippingState,
                    Zip = ShippingZip
                });
            }
        }

        public string BillingAddress
        {
            get
            {
                // Same blank check as ShippingAddress, applied to the billing columns.
                if (string.IsNullOrWhiteSpace(BillingAddressLine1)
                    && string.IsNullOrWhiteSpace(BillingAddressLine2)
                    && string.IsNullOrWhiteSpace(BillingCity)
                    && string.IsNullOrWhiteSpace(BillingState)
                    && string.IsNullOrWhiteSpace(BillingZip)
                   )
                {
                    return string.Empty;
                }

                // Country is US here too, whatever the state or zip hold.
                return AddressHelper.FormatOrderAddress(new OrderAddressDto
                {
                    Address1 = BillingAddressLine1,
                    Address2 = BillingAddressLine2,
                    Country = "US",
                    City = BillingCity,
                    State = BillingState,
                    Zip = BillingZip
                });
            }
        }
    }
}
