/*
 * Header texts for a vendor Excel upload: company and contact names, vendor type, billing and
 * shipping addresses, phones, emails, yes/no option columns, payment term, notes, QB id and token,
 * and errors.
 */
using System;

namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelVendorColumns
    {
        /// <summary>
        /// CompanyName is shown as Legal Company Name.
        /// </summary>
        public const string CompanyName = "Legal Company Name";
        public const string LastName = "Last Name";
        public const string FirstName = "First Name";
        public const string VendorType = "Vendor Type";
        public const string AddressLine1 = "Address Line 1";
        public const string AddressLine2 = "Address Line 2";
        public const string City = "City";
        public const string State = "State";
        public const string Zip = "Zip";
        public const string ShipAddressLine1 = "Ship Address Line 1";
        public const string ShipAddressLine2 = "Ship Address Line 2";
        public const string ShipCity = "Ship city";
        public const string ShipState = "Ship State";
        public const string ShipZip = "Ship Zip";
        public const string WorkPhone = "Work Phone";
        public const string MobilePhone = "Mobile Phone";
        public const string Email = "Email";
        public const string CCEmails = "CC Emails";
        /// <summary>
        /// The three option headers carry (Yes/No) inside their text, with no space before the
        /// parenthesis, so the expected answer form is part of the header itself.
        /// </summary>
        public const string EmailNotification = "Email Notification(Yes/No)";
        public const string PaymentTerm = "Payment Term";
        public const string Consignment = "Consignment(Yes/No)";
        public const string CashPayout = "Cash Payout(Yes/No)";
        public const string Notes = "Notes";
        public const string QbId = "QB Id";
        public const string QbSyncToken = "QB Sync Token";
        public const string Error = "Error";
        public const string ErrorReason = "Error Reason";
    }
}
