using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OMS.Shared.Common.Extensions
{
    /// <summary>
    /// Allow-list JSON scrubber for payloads that carry credit card data.
    /// Only allow-listed members are kept. String values are scanned for PAN-like digit
    /// sequences, which are reduced to their last four digits. The card number itself is
    /// never copied: it is rebuilt in masked form.
    /// The scrub methods return null when the input is empty or not a JSON object, or when
    /// scrubbing would not change the payload, so the caller keeps the original.
    /// </summary>
    public class CreditCardJsonScrubber
    {
        /// <summary>
        /// Uses the same parse as the scrub methods, so false means every scrub method would return
        /// null for this input.
        /// </summary>
        public bool CanParseJsonObject(string json)
        {
            return TryParse(json) != null;
        }

        /// <summary>
        /// Allow-list scrub of a serialized credit card object. Returns null when the
        /// original JSON should be kept verbatim (invalid JSON, a top-level array, or a
        /// payload already confined to the allow-list).
        /// </summary>
        public string ScrubCustomerCreditCardJson(string json)
        {
            var root = TryParse(json);
            // The projection is always compared with the parsed root, so a payload already limited
            // to the allow-list, with a masked number, yields null.
            return root == null ? null : Finish(root, ProjectCreditCard(root));
        }

        /// <summary>
        /// Allow-list scrub of a serialized MerchantPaymentSaveModel. Keeps the allow-listed
        /// members; the nested CreditCard and Check are projected through their own
        /// allow-lists and all other members are dropped.
        /// Returns null when the original JSON should be kept verbatim.
        /// </summary>
        public string ScrubMerchantPaymentSaveModelJson(string json)
        {
            var root = TryParse(json);
            if (root == null)
            {
                return null;
            }

            // CreditCard and Check are not in this allow-list; they are added below only when they
            // are JSON objects, so a null or scalar value for either is dropped.
            var projected = Project(root, MerchantPaymentSaveModelAllowList);

            if (root["CreditCard"] is JObject creditCard)
            {
                // Nested card data goes through the card projection, so its number is masked the
                // same way as a top-level card.
                projected["CreditCard"] = ProjectCreditCard(creditCard);
            }

            if (root["Check"] is JObject check)
            {
                projected["Check"] = Project(check, CheckAllowList);
            }

            return Finish(root, projected);
        }

        /// <summary>
        /// Allow-list scrub of a serialized MerchantOperationResult.
        /// Returns null when the original JSON should be kept verbatim.
        /// </summary>
        public string ScrubMerchantOperationResultJson(string json)
        {
            var root = TryParse(json);
            return root == null ? null : Finish(root, Project(root, MerchantOperationResultAllowList));
        }

        /// <summary>
        /// Returns the CreditCardNumber of the given JSON reduced to its last four digits.
        /// Returns null when the input is not valid JSON or has no usable number.
        /// </summary>
        public string ExtractMaskedNumber(string creditCardInfoJson)
        {
            var root = TryParse(creditCardInfoJson);
            // A number with fewer than four digits, or a missing or empty CreditCardNumber, gives
            // null here.
            return root == null ? null : BuildMaskedNumber(root.Value<string>("CreditCardNumber"));
        }

        /// <summary>
        /// Redacts free text that contains PAN-like digit sequences: the last four digits
        /// are retained and the rest masked, so a card number inside the text becomes `**XXXX`.
        /// </summary>
        public string RedactPanLikeSequences(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // A match is only replaced when it holds at least four digits, which every alternative
            // of the pattern guarantees.
            return PanLikeSequenceRegex
                .Replace(text, match => BuildMaskedNumber(match.Value) ?? match.Value);
        }

        private JObject TryParse(string json)
        {
            // Whitespace-only input is treated like invalid JSON and never reaches the parser.
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            try
            {
                // A top-level array or scalar cannot become a JObject and throws a JsonException,
                // so it lands in the catch below and yields null.
                return JsonConvert.DeserializeObject<JObject>(json);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // Copies the allow-listed members present in the source; keys absent in the source
        // are not added. Values pass through Redact.
        private JObject Project(JObject source, IEnumerable<string> allowList)
        {
            var projected = new JObject();
            // The output follows the allow-list order, not the source order, so a payload whose
            // members are in another order counts as changed in Finish.
            foreach (var name in allowList)
            {
                var value = source[name];
                if (value != null)
                {
                    projected[name] = Redact(value);
                }
            }
            return projected;
        }

        // Members outside the allow-list (e.g. the security code) are dropped.
        private JObject ProjectCreditCard(JObject source)
        {
            var projected = new JObject();

            // The card number is only ever written in masked form.
            var maskedNumber = BuildMaskedNumber(source.Value<string>("CreditCardNumber"));
            // A card number with fewer than four digits is dropped entirely rather than kept in
            // any form.
            if (maskedNumber != null)
            {
                projected["CreditCardNumber"] = maskedNumber;
            }

            // CreditCardNumber is not in the allow-list, so this loop can never overwrite the
            // masked value written above.
            foreach (var name in CreditCardAllowList)
            {
                var value = source[name];
                if (value != null)
                {
                    projected[name] = Redact(value);
                }
            }

            return projected;
        }

        private string Finish(JObject source, JObject projected)
        {
            // Both sides are serialized without indentation so that whitespace differences in the
            // input do not count as a change.
            var scrubbed = projected.ToString(Formatting.None);

            // Nothing changed -> null, so the caller keeps the original verbatim.
            return string.Equals(scrubbed, source.ToString(Formatting.None), System.StringComparison.Ordinal)
                ? null
                : scrubbed;
        }

        private JToken Redact(JToken token)
        {
            if (token.Type == JTokenType.String)
            {
                // Only string values are scanned; a card number stored as a JSON number passes
                // through untouched.
                return RedactPanLikeSequences(token.Value<string>());
            }

            if (token is JObject obj)
            {
                var copy = new JObject();
                foreach (var property in obj.Properties())
                {
                    copy[property.Name] = Redact(property.Value);
                }
                return copy;
            }

            if (token is JArray arr)
            {
                var copy = new JArray();
                foreach (var item in arr)
                {
                    copy.Add(Redact(item));
                }
                return copy;
            }

            // Numbers, booleans, nulls and dates are returned as they are.
            return token;
        }

        private string BuildMaskedNumber(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // Separators and any other non-digits are removed first; for example
            // "4111-1111-1111-1234" gives "**1234".
            var digits = new string(value.Where(char.IsDigit).ToArray());

            // Fewer than four digits leave no suffix to keep.
            if (digits.Length < 4)
            {
                return null;
            }

            return new System.Text.StringBuilder("**").Append(digits.Substring(digits.Length - 4)).ToString();
        }

        // PAN-like sequence: 4-4-4-(1..7) or 4-6-5 digit groups separated consistently by a
        // space or hyphen, or a contiguous run of 13 or more digits.
        private static readonly System.Text.RegularExpressions.Regex PanLikeSequenceRegex
            = new System.Text.RegularExpressions.Regex(
                @"(?<![0-9])[0-9]{4}([ -])[0-9]{4}\1[0-9]{4}\1[0-9]{1,7}(?![0-9])|(?<![0-9])[0-9]{4}([ -])[0-9]{6}\2[0-9]{5}(?![0-9])|[0-9]{13,}",
                System.Text.RegularExpressions.RegexOptions.Compiled);

        // Members kept from a credit card object; CreditCardNumber is added separately in
        // masked form and everything else is dropped.
        private static readonly string[] CreditCardAllowList =
        {
            "Id",
            "CustomerId",
            "DisplayName",
            "CreditCardType",
            "CreditCardMonth",
            "CreditCardYear",
            "NameOnCard",
            "Address",
            "City",
            "State",
            "Country",
            "PostalCode",
            "NotShareToChild",
        };

        private static readonly string[] MerchantPaymentSaveModelAllowList =
        {
            "ReceivePaymentId",
            "CustomerId",
            "WarehouseId",
            "ProviderType",
            "AccessSettingId",
            "MerchantTransactionId",
            "Amount",
            "Amounts",
            "Memo",
            "CompanyName",
            "Email",
            "Phone",
            "OrderInfo",
            "OrderInfos",
            "AutomaticallyCharge",
            "NeedChangeAmount",
            "SaveCreditCard",
            "AutomaticallyApplyPaymentFromAccountToOpenInvoices",
            "PayOpenInvoices",
            "SkipCashRegister",
            "TrySendEmail",
            "CreateDate",
            "SaleOrderInternalUniqueId",
            "CustomerPaymentLinkId",
            "CreditCardFeePercent",
            "CreditCardFeeAmount",
            "DepositToChartOfAccountId",
            "DepositVendorId",
            "PaymentDateUtcHourOffset",
        };

        private static readonly string[] MerchantOperationResultAllowList =
        {
            "IsSuccess",
            "TransactionId",
            "TransactionStatus",
            "AuthCode",
            "MaskedCardNumber",
            "CardType",
            "Name",
            "Amount",
            "AccessSettingId",
            "ProviderType",
            "Type",
            "CheckNumber",
            "ExternalMessage",
        };

        // Check members kept; all other check members are dropped.
        private static readonly string[] CheckAllowList = { "CheckNumber", "Name", "NameOnAccount" };
    }
}
