/*
 * Turns address and contact fields from several order, customer and vendor shapes into
 * CRLF-separated display text, tests whether addresses or contacts are empty, and builds
 * normalized comparison keys. Most public formatters only map their own fields onto one of two
 * static builders: FormatAddress, a fixed layout with an optional name line and commas, and
 * FormatAddressEx, whose flags hide the first line, the country, commas or phone prefixes and can
 * bold the note. FormatOrderAddress and FormatOrderAddressEx also store their text in
 * FormattedAddress, which AddDisplayName, TryGetUpperCaseAddress and the uppercase converters
 * later read or rewrite, so formatting has to run before those calls. NormalizeAddress uses the
 * private AppendNormalized helper to build a lowercase, whitespace-collapsed key from seven
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// Extension helpers that turn address and contact fields into CRLF-separated display text,
    /// test for empty addresses and build comparison keys.
    /// </summary>
    public static class AddressHelper
    {
        /// <summary>
        /// The trimCity argument is accepted but not read; name is passed as null, so no name line
        /// is produced.
        /// </summary>
        public static string FormatAddress(this IAddress address, bool trimCity = false)
        {
            // Phone goes into the phone slot of the simple builder, so it shows on its own line
            // after the country, with a "tel: " prefix unless it already contains "tel" or "mob";
            // phone2, extra lines and note are left at their null defaults.
            return FormatAddress(address.Address, address.City, address.State, address.Zip, address.Country, null,
                address.Phone);
        }

        /// <summary>
        /// Like the other typed wrappers below, this passes only street, city, state, zip and
        /// country to the simple builder. For example "1 Rue X", "Paris", null, "75001", "France"
        /// gives "1 Rue X\r\nParis, 75001, France", because the blank state is skipped and the
        /// trailing ", " is trimmed.
        /// </summary>
        public static string FormatShippingAddress(this IShippingAddress shippingAddress)
        {
            return FormatAddress(shippingAddress.ShippingAddress, shippingAddress.ShippingAddressCity,
                shippingAddress.ShippingAddressState, shippingAddress.ShippingAddressZipCode,
                shippingAddress.ShippingAddressCountry);
        }

        public static string FormatCustomerShippingAddress(this ICustomerShippingAddress shippingAddress)
        {
            return FormatAddress(shippingAddress.CustomerShippingAddress, shippingAddress.CustomerShippingAddressCity,
                shippingAddress.CustomerShippingAddressState, shippingAddress.CustomerShippingAddressZipCode,
                shippingAddress.CustomerShippingAddressCountry);
        }

        /// <summary>
        /// The vendor shipping fields map in the same order as the shipping wrapper, so the layout
        /// is identical and only the source properties differ.
        /// </summary>
        public static string FormatVendorShippingAddress(this ISettingsVendorShippingAddress shippingAddress)
        {
            return FormatAddress(shippingAddress.VendorShippingAddress, shippingAddress.VendorShippingAddressCity,
                shippingAddress.VendorShippingAddressState, shippingAddress.VendorShippingAddressZipCode,
                shippingAddress.VendorShippingAddressCountry);
        }

        public static string FormatBillingAddress(this IBillingAddress billingAddress)
        {
            return FormatAddress(billingAddress.BillingAddress, billingAddress.BillingAddressCity,
                billingAddress.BillingAddressState, billingAddress.BillingAddressZipCode,
                billingAddress.BillingAddressCountry);
        }

        /// <summary>
        /// Customer billing fields follow the same street, city, state, zip, country order as the
        /// other wrappers, so every billing variant prints the same layout.
        /// </summary>
        public static string FormatCustomerBillingAddress(this ICustomerBillingAddress billingAddress)
        {
            return FormatAddress(billingAddress.CustomerBillingAddress, billingAddress.CustomerBillingAddressCity,
                billingAddress.CustomerBillingAddressState, billingAddress.CustomerBillingAddressZipCode,
                billingAddress.CustomerBillingAddressCountry);
        }

        public static string FormatVendorBillingAddress(this ISettingsVendorBillingAddress billingAddress)
        {
            return FormatAddress(billingAddress.VendorBillingAddress, billingAddress.VendorBillingAddressCity,
                billingAddress.VendorBillingAddressState, billingAddress.VendorBillingAddressZipCode,
                billingAddress.VendorBillingAddressCountry);
        }

        /// <summary>
        /// True only when every listed field is null or empty; a whitespace-only value counts as
        /// filled.
        /// </summary>
        public static bool IsEmptyVendorBillingAddress(this IVendorBillingAddress address)
        {
            return string.IsNullOrEmpty(address.BillingAddressStreet)
                && string.IsNullOrEmpty(address.BillingAddressStreet2)
                && string.IsNullOrEmpty(address.BillingAddressStreet3)
                && string.IsNullOrEmpty(address.BillingAddressCity)
                && string.IsNullOrEmpty(address.BillingAddressCountry)
                && string.IsNullOrEmpty(address.BillingAddressNote)
                && string.IsNullOrEmpty(address.BillingAddressState)
                && string.IsNullOrEmpty(address.BillingAddressZip);
        }

        /// <summary>
        /// Uses the same rule as the billing check above: Street, Street2, Street3, City, Country,
        /// Note, State and Zip must all be null or empty. The address itself is read without a null
        /// check, so callers must pass an instance.
        /// </summary>
        public static bool IsEmptyVendorShippingAddress(this IVendorShippingAddress address)
        {
            return string.IsNullOrEmpty(address.ShippingAddressStreet)
                && string.IsNullOrEmpty(address.ShippingAddressStreet2)
                && string.IsNullOrEmpty(address.ShippingAddressStreet3)
                && string.IsNullOrEmpty(address.ShippingAddressCity)
                && string.IsNullOrEmpty(address.ShippingAddressCountry)
                && string.IsNullOrEmpty(address.ShippingAddressNote)
                && string.IsNullOrEmpty(address.ShippingAddressState)
                && string.IsNullOrEmpty(address.ShippingAddressZip);
        }

        /// <summary>
        /// Only EntityType and AddressType are set on the new DTO; every other property keeps its
        /// default, and the caller owns the instance and fills in the rest.
        /// </summary>
        public static OrderAddressDto EmptyShippingAddress(BusinessObjectType entityType)
        {
            return new OrderAddressDto
            {
                EntityType = entityType,
                AddressType = AddressType.ShippingAddress
            };
        }

        /// <summary>
        /// Counterpart of EmptyShippingAddress that tags the DTO as Billing, which is the type
        /// FormatOrderAddressEx and FormatOrderAddressWithoutAutoFill check when deciding whether
        /// the first line may be hidden.
        /// </summary>
        public static OrderAddressDto EmptyBillingAddress(BusinessObjectType entityType)
        {
            return new OrderAddressDto { EntityType = entityType, AddressType = AddressType.Billing };
        }

        /// <summary>
        /// A null address counts as empty, as does one whose listed fields are all null or empty;
        /// Name is not checked.
        /// </summary>
        public static bool IsEmptyAddress(this IOrderAddress orderAddress)
        {
            if (orderAddress == null)
            {
                return true;
            }

            return string.IsNullOrEmpty(orderAddress.Address1)
                && string.IsNullOrEmpty(orderAddress.Address2)
                && string.IsNullOrEmpty(orderAddress.Address3)
                && string.IsNullOrEmpty(orderAddress.City)
                && string.IsNullOrEmpty(orderAddress.Country)
                && string.IsNullOrEmpty(orderAddress.Notes)
                && string.IsNullOrEmpty(orderAddress.Phone)
                && string.IsNullOrEmpty(orderAddress.Phone2)
                && string.IsNullOrEmpty(orderAddress.State)
                && string.IsNullOrEmpty(orderAddress.Zip);
        }

        /// <summary>
        /// Returns true as soon as any one of the listed fields is null or empty.
        /// </summary>
        public static bool IsValidAddress(this IOrderAddress orderAddress)
        {
            // Address1, Address3 and Notes are not among the fields tested, so a blank first line
            // on its own does not make this return true. The address is read without a null check.
            return string.IsNullOrEmpty(orderAddress.Address2) || string.IsNullOrEmpty(orderAddress.City)
                || string.IsNullOrEmpty(orderAddress.Country) || string.IsNullOrEmpty(orderAddress.Phone)
                || string.IsNullOrEmpty(orderAddress.Phone2) || string.IsNullOrEmpty(orderAddress.State)
                || string.IsNullOrEmpty(orderAddress.Zip);
        }

        /// <summary>
        /// Prepends Name to FormattedAddress and stores the result back, so each call with a name
        /// adds another name line.
        /// </summary>
        public static string AddDisplayName(this IOrderAddress orderAddress)
        {
            if (orderAddress == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(orderAddress.Name))
            {
                // When FormattedAddress is null the concatenation still works and gives the name
                // followed by a bare CRLF, for example "Ann\r\n".
                var result = orderAddress.Name + "\r\n" + orderAddress.FormattedAddress;
                orderAddress.FormattedAddress = result;
                return result;
            }

            // Without a name, FormattedAddress is returned as stored, which may be null if the
            // address was never formatted.
            return orderAddress.FormattedAddress;
        }

        /// <summary>
        /// Formats the address, stores the text in FormattedAddress and returns it.
        /// </summary>
        public static string FormatOrderAddressEx(this IOrderAddress orderAddress, bool hideCustomerName, bool hideCountry = false,
            bool hideCommas = false, bool hidePhonePrefixes = false, bool boldNotes = false)
        {
            if (orderAddress == null)
            {
                return string.Empty;
            }

            // For billing addresses on these entity types the customer name is always shown,
            // whatever the caller passed.
            BusinessObjectType[] exceptionBusinessObjectTypes = { BusinessObjectType.SaleOrder, BusinessObjectType.ShipOrder, BusinessObjectType.Invoice, BusinessObjectType.CustomerCredit };
            // Contains here is the LINQ search over the array. For example an Invoice billing
            // address with hideCustomerName true is printed with hideCustomerName false, so
            // Address1 stays; the same invoice's shipping address keeps the caller's true and
            // loses Address1.
            if (exceptionBusinessObjectTypes.Contains(orderAddress.EntityType) && orderAddress.AddressType == AddressType.Billing)
            {
                hideCustomerName = false;
            }

            // All five flags pass through, and Name is handed over even though FormatAddressEx
            // never prints it.
            var result = FormatAddressEx(orderAddress.Address1, orderAddress.City, orderAddress.State, orderAddress.Zip, orderAddress.Country, orderAddress.Name, orderAddress.Phone,
                orderAddress.Phone2, orderAddress.Address2, orderAddress.Address3, orderAddress.Notes, hideCustomerName, hideCountry, hideCommas, hidePhonePrefixes, 
                boldNotes);
            // Storing the text lets AddDisplayName, TryGetUpperCaseAddress and
            // FormatOrderAddressWithContact's callers reuse it without reformatting.
            orderAddress.FormattedAddress = result;

            return result;
        }

        public static string FormatOrderAddressWithContact(this IOrderAddressWithContact orderAddress, bool hideCustomerName, bool hideCountry = false,
            bool hideCommas = false, bool hidePhonePrefixes = false, bool boldNotes = false)
        {
            if (orderAddress == null)
            {
                return string.Empty;
            }

            // This call also overwrites FormattedAddress with the address-only text, so the stored
            // value never includes the contact lines that are joined below.
            var formattedOrderAddress = orderAddress.FormatOrderAddressEx(hideCustomerName, hideCountry, hideCommas, hidePhonePrefixes, boldNotes) ?? "";
            // When there is no contact text, the result ends with a trailing CRLF.
            return string.Join("\r\n", new string[] { formattedOrderAddress, orderAddress.FormatContact() });
        }

        public static string FormatOrderAddressWithoutAutoFill(this IOrderAddress orderAddress, bool hideCustomerName)
        {
            if (orderAddress == null)
            {
                return string.Empty;
            }

            // Billing addresses never hide the customer name here, for any entity type; unlike
            // FormatOrderAddressEx, this does not write FormattedAddress.
            hideCustomerName = (orderAddress.AddressType != AddressType.Billing) && hideCustomerName;
            // Only the first line-hiding flag is passed; country, commas and phone prefixes use
            // the defaults, so the text always shows the country, commas and "tel:" or "tel2:"
            // prefixes.
            return FormatAddressEx(orderAddress.Address1, orderAddress.City, orderAddress.State, orderAddress.Zip, orderAddress.Country, orderAddress.Name, orderAddress.Phone,
                orderAddress.Phone2, orderAddress.Address2, orderAddress.Address3, orderAddress.Notes, hideCustomerName);
        }

        public static string FormatOrderAddress(this IOrderAddress orderAddress)
        {
            if (orderAddress == null)
            {
                return string.Empty;
            }

            // Every flag is left at its default, so Address1, the country, commas and phone
            // prefixes are all shown and the note is not bolded.
            var result = FormatAddressEx(orderAddress.Address1, orderAddress.City, orderAddress.State, orderAddress.Zip, orderAddress.Country, orderAddress.Name, orderAddress.Phone,
                orderAddress.Phone2, orderAddress.Address2, orderAddress.Address3, orderAddress.Notes);
            orderAddress.FormattedAddress = result;

            return result;
        }

        /// <summary>
        /// The name argument is never printed; hideCustomerName drops addressLine1 instead. Lines
        /// are CRLF-separated and trailing commas, spaces and line breaks are trimmed.
        /// </summary>
        public static string FormatAddressEx(string addressLine1, string city, string state, string zipCode, string country, string name = null, string phone = null,
            string phone2 = null, string addressLine2 = null, string addressLine3 = null, string note = null, bool hideCustomerName = false, bool hideCountry = false,
            bool hideCommas = false, bool hidePhonePrefixes = false, bool boldNotes = false)
        {
            var result = new StringBuilder();
            // A null comma interpolates as an empty string, so with hideCommas a zip prints as
            // "LS1 " rather than "LS1, ".
            var comma = hideCommas ? null : ",";

            var addresses = new List<string>();
            // Only addressLine1 is dropped when the name is hidden; addressLine2 and addressLine3
            // still print below.
            if (!string.IsNullOrWhiteSpace(addressLine1) && !hideCustomerName)
            {
                addresses.Add(addressLine1.Trim());
            }
            if (!string.IsNullOrWhiteSpace(addressLine2))
            {
                addresses.Add(addressLine2.Trim());
            }
            if (!string.IsNullOrWhiteSpace(addressLine3))
            {
                addresses.Add(addressLine3.Trim());
            }

            // Distinct drops exact repeats after trimming, for example identical line1 and line2,
            // while keeping first-seen order.
            addresses = addresses.Distinct().ToList();

            // The street lines are joined by CRLF and one more CRLF is added after them, so city,
            // state, zip and country share the next line; if nothing follows, the final TrimEnd
            // removes that break.
            var addressString = string.Join("\r\n", addresses);
            if (!string.IsNullOrEmpty(addressString))
            {
                result.Append(addressString);
                result.Append("\r\n");
            }
            if (!string.IsNullOrWhiteSpace(city))
            {
                // The city is always followed by a comma, even when hideCommas is set.
                result.Append($"{city.Trim()}, ");
            }
            if (!string.IsNullOrWhiteSpace(state))
            {
                result.Append($"{state.Trim()}{comma} ");
            }
            if (!string.IsNullOrWhiteSpace(zipCode))
            {
                result.Append($"{zipCode.Trim()}{comma} ");
            }

            // Example with commas on: "10 High St", "Leeds", no state, "LS1", "UK" builds "10 High
            // St\r\nLeeds, LS1, UK, " before trimming and returns "10 High St\r\nLeeds, LS1, UK".
            if (!string.IsNullOrWhiteSpace(country) && !hideCountry)
            {
                result.Append($"{country.Trim()}{comma} ");
            }
            if (!string.IsNullOrWhiteSpace(phone))
            {
                // Each phone starts its own line after the city line.
                result.Append("\r\n");
                // A phone that already contains "tel" or "mob" is printed as given, without
                // trimming, so no prefix is doubled.
                if (phone.Contains("tel") || phone.Contains("mob") || hidePhonePrefixes)
                {
                    result.Append($"{phone}{comma} ");
                }
                else
                {
                    result.Append($"tel: {phone.Trim()}{comma} ");
                }
            }

            // The second phone follows the same rule as the first, with the prefix "tel2: "
            // instead of "tel: "; hidePhonePrefixes prints it exactly as given.
            if (!string.IsNullOrWhiteSpace(phone2))
            {
                result.Append("\r\n");
                if (phone2.Contains("tel") || phone2.Contains("mob") || hidePhonePrefixes)
                {
                    result.Append($"{phone2}{comma} ");
                }
                else
                {
                    result.Append($"tel2: {phone2.Trim()}{comma} ");
                }
            }

            if (!string.IsNullOrWhiteSpace(note))
            {
                // The tags are literal text around the trimmed note, so bolding only takes effect
                // where the caller renders the result as HTML.
                var noteWithStyle = boldNotes ? "<b>" + note.Trim() + "</b>" : note.Trim();
                result.Append("\r\n");
                // With commas on, this gives ",, " after the note; the final TrimEnd removes both.
                result.Append($"{noteWithStyle}{comma}, ");
            }

            // TrimEnd removes only the trailing separators, so "Paris, 75001, " becomes "Paris,
            // 75001".
            return result.ToString().TrimEnd(',', ' ', '\n', '\r');
        }

        /// <summary>
        /// Simpler layout: the name goes on its own first line and phone2 is ignored.
        /// </summary>
        public static string FormatAddress(string addressLine1, string city, string state, string zipCode, string country,
            string name = null, string phone = null, string phone2 = null, string addressLine2 = null, string addressLine3 = null, string note = null)
        {
            var result = new StringBuilder();

            // Unlike FormatAddressEx, this builder prints the trimmed name as the first line, and
            // street lines are not deduplicated, so identical lines repeat.
            if (!string.IsNullOrWhiteSpace(name))
            {
                result.Append(name.Trim());
                result.Append("\r\n");
            }
            if (!string.IsNullOrWhiteSpace(addressLine1))
            {
                result.Append($"{addressLine1.Trim()}");
                result.Append("\r\n");
            }
            if (!string.IsNullOrWhiteSpace(addressLine2))
            {
                result.Append($"{addressLine2.Trim()}");
                result.Append("\r\n");
            }
            if (!string.IsNullOrWhiteSpace(addressLine3))
            {
                result.Append($"{addressLine3.Trim()}");
                result.Append("\r\n");
            }
            // The separators here are fixed commas; this builder has no flag to hide them, the
            // country or phone prefixes.
            if (!string.IsNullOrWhiteSpace(city))
            {
                result.Append($"{city.Trim()}, ");
            }
            if (!string.IsNullOrWhiteSpace(state))
            {
                result.Append($"{state.Trim()}, ");
            }
            if (!string.IsNullOrWhiteSpace(zipCode))
            {
                result.Append($"{zipCode.Trim()}, ");
            }

            if (!string.IsNullOrWhiteSpace(country))
            {
                result.Append($"{country.Trim()}, ");
            }
            // Only one phone is printed; a value already containing "tel" or "mob" is appended
            // untrimmed.
            if (!string.IsNullOrWhiteSpace(phone))
            {
                result.Append("\r\n");
                if (phone.Contains("tel") || phone.Contains("mob"))
                {
                    result.Append($"{phone}, ");
                }
                else
                {
                    result.Append($"tel: {phone.Trim()}, ");
                }
            }

            if (!string.IsNullOrWhiteSpace(note))
            {
                result.Append("\r\n");
                result.Append($"{note.Trim()}, ");
            }

            // Trimming removes the trailing ", " and any line break left by the last part, so a
            // call with only a city returns "Leeds" rather than "Leeds, ".
            return result.ToString().TrimEnd(',', ' ', '\n', '\r');
        }

        public static string TryGetUpperCaseAddress(this IOrderAddress address, bool showAddressInUpperCase)
        {
            if (string.IsNullOrEmpty(address?.FormattedAddress))
            {
                return string.Empty;
            }

            // The stored FormattedAddress is not changed here; ToUpper uses the current culture,
            // and only the returned copy is uppercased.
            return showAddressInUpperCase ? address.FormattedAddress.ToUpper() : address.FormattedAddress;
        }

        /// <summary>
        /// Changes the address in place and returns the same instance; when the flag is off it
        /// returns the address unchanged.
        /// </summary>
        public static IOrderAddress TryConvertToUpperCase(this IOrderAddress address, bool showAddressInUpperCase)
        {
            if (!showAddressInUpperCase || address == null)
            {
                return address;
            }

            // FormattedAddress is uppercased as stored rather than rebuilt from the uppercased
            // fields, so it only matches them if the address was formatted before this call.
            address.FormattedAddress = address.FormattedAddress?.ToUpper();
            address.City = address.City?.ToUpper();
            address.Zip = address.Zip?.ToUpper();
            address.Address1 = address.Address1?.ToUpper();
            address.Address2 = address.Address2?.ToUpper();
            address.Address3 = address.Address3?.ToUpper();

            address.Name = address.Name?.ToUpper();
            address.Notes = address.Notes?.ToUpper();
            address.Country = address.Country?.ToUpper();
            address.State = address.State?.ToUpper();
            address.Phone = address.Phone?.ToUpper();
            address.Phone2 = address.Phone2?.ToUpper();

            return address;
        }

        public static IOrderAddressWithContact TryConvertToUpperCase(this IOrderAddressWithContact address, bool showAddressInUpperCase)
        {
            if (!showAddressInUpperCase || address == null)
            {
                return address;
            }

            address.FormattedAddress = address.FormattedAddress?.ToUpper();
            address.City = address.City?.ToUpper();
            address.Zip = address.Zip?.ToUpper();
            address.Address1 = address.Address1?.ToUpper();
            address.Address2 = address.Address2?.ToUpper();
            address.Address3 = address.Address3?.ToUpper();

            address.Name = address.Name?.ToUpper();
            address.Notes = address.Notes?.ToUpper();
            address.Country = address.Country?.ToUpper();
            address.State = address.State?.ToUpper();
            address.Phone = address.Phone?.ToUpper();
            address.Phone2 = address.Phone2?.ToUpper();

            // The contact is optional; when it is null only the address fields above are changed.
            if (address.ShipContact != null)
            {
                address.ShipContact.ContactName = address.ShipContact.ContactName?.ToUpper();
                address.ShipContact.Title = address.ShipContact.Title?.ToUpper();
                address.ShipContact.Phone = address.ShipContact.Phone?.ToUpper();
                address.ShipContact.Mobile = address.ShipContact.Mobile?.ToUpper();
                address.ShipContact.Email = address.ShipContact.Email?.ToUpper();
            }

            return address;
        }

        /// <summary>
        /// Builds lines such as "Contact: Name, Title", "Phone: ...", "Mob: ...", "Email: ...".
        /// Empty lines are skipped, and an address without a contact gives an empty string.
        /// </summary>
        public static string FormatContact(this IOrderAddressWithContact address)
        {
            if (address?.ShipContact == null)
            {
                return string.Empty;
            }

            // The name and title are joined with ", " only when both exist, so "Ann" plus "Buyer"
            // gives "Contact: Ann, Buyer" and a title alone gives "Contact: Buyer".
            var sbContact = string.Empty;
            if (!string.IsNullOrEmpty(address.ShipContact.ContactName))
            {
                sbContact += address.ShipContact.ContactName;
            }

            if (!string.IsNullOrEmpty(address.ShipContact.Title))
            {
                if (!string.IsNullOrEmpty(sbContact))
                {
                    sbContact += ", ";
                }
                sbContact += address.ShipContact.Title;
            }

            if (!string.IsNullOrEmpty(sbContact))
            {
                sbContact = "Contact: " + sbContact;
            }

            var contactArray = new[] { sbContact, StringHelper.FormatIfNotEmpty(address.ShipContact.Phone, "Phone: {0}"),
                StringHelper.FormatIfNotEmpty(address.ShipContact.Mobile, "Mob: {0}"), StringHelper.FormatIfNotEmpty(address.ShipContact.Email, "Email: {0}") };
            // Any entry that is null or empty is filtered out before joining, so no blank line
            // appears between the contact, phone, mobile and email parts.
            var sbContactResult = contactArray.Where(x => !string.IsNullOrEmpty(x));
            return string.Join("\r\n", sbContactResult);
        }

        /// <summary>
        /// ContactName is not checked, so a contact that has only a name counts as empty; a null
        /// address or contact also counts as empty.
        /// </summary>
        public static bool IsEmptyContact(this IOrderAddressWithContact address)
        {
            // Each ?. chain yields null when the address or contact is missing, which
            // IsNullOrEmpty treats as empty, so both null cases return true without an exception.
            return string.IsNullOrEmpty(address?.ShipContact?.Title) && string.IsNullOrEmpty(address?.ShipContact?.Phone) && string.IsNullOrEmpty(address?.ShipContact?.Email)
                && string.IsNullOrEmpty(address?.ShipContact?.Mobile);
        }

        /// <summary>
        /// Key is seven pipe-separated lowercase fields with whitespace runs collapsed, for example
        /// " 1  Main St " plus "Oslo" gives "1 main st|||oslo|||". It is empty when no field has
        /// text.
        /// </summary>
        public static string NormalizeAddress(OrderAddressDto address)
        {
            if (address == null)
            {
                return string.Empty;
            }

            // Name, Phone, Phone2 and Notes are left out, so two addresses that differ only in
            // those fields give the same key.
            var lines = new[]
            {
                address.Address1,
                address.Address2,
                address.Address3,
                address.City,
                address.State,
                address.Zip,
                address.Country,
            };

            var stringBuilder = new StringBuilder();
            var hasMeaningfulValue = false;
            for (var i = 0; i < lines.Length; i++)
            {
                // The separator is written for every field, including empty ones, so positions
                // stay fixed: "a" in Address1 gives "a||||||" while "a" in Address2 gives
                // "|a|||||".
                if (i > 0)
                {
                    stringBuilder.Append('|');
                }

                // The non-short-circuit |= keeps AppendNormalized running for every field even
                // after one has already produced text.
                hasMeaningfulValue |= AppendNormalized(stringBuilder, lines[i]);
            }

            // When all seven fields are blank the builder holds only "||||||", and returning an
            // empty string instead lets callers treat blank addresses as having no key.
            return hasMeaningfulValue ? stringBuilder.ToString() : string.Empty;
        }

        /// <summary>
        /// Appends the value in lowercase, without outer whitespace and with inner whitespace runs
        /// reduced to one space; returns whether anything was appended.
        /// </summary>
        private static bool AppendNormalized(StringBuilder builder, string value)
        {
            // A blank value appends nothing and reports false, leaving just the separators that
            // NormalizeAddress adds around it.
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            var pendingSpace = false;
            var appended = false;
            var normalizedValue = value.Trim();
            for (var i = 0; i < normalizedValue.Length; i++)
            {
                var current = normalizedValue[i];
                // Any run of whitespace characters, including tabs and line breaks, is remembered
                // as a single pending space instead of being copied.
                if (char.IsWhiteSpace(current))
                {
                    pendingSpace = true;
                    continue;
                }

                // The pending space is written only between two appended characters, so "Main \t
                // St" becomes "main st".
                if (pendingSpace && appended)
                {
                    builder.Append(' ');
                }

                pendingSpace = false;
                appended = true;
                // Lowercasing with the invariant culture gives the same key whatever the current
                // culture is.
                builder.Append(char.ToLowerInvariant(current));
            }

            return appended;
        }
    }
}
