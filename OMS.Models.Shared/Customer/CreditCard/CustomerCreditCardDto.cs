/*
 * Holds one stored customer card with derived ExpDate and AddressInfo text, a display ToString,
 * and value equality over the card fields. ==, Equals and GetHashCode agree with one another.
 * TryGenerateDisplayName fills the masked name only for a card that has no Id yet.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.Customer.CreditCard
{
    public class CustomerCreditCardDto : BaseDto, ICustomerCreditCardSaveContract, ICreditCard
    {
        public long? CustomerId { get; set; }

        public string CreditCardNumber { get; set; }
        public string DisplayName { get; set; }
        public string CreditCardMonth { get; set; }
        public string CreditCardYear { get; set; }
        /// <summary>
        /// Joins month and year with a slash as stored, so "05" and "27" give "05/27". The result
        /// is null if either part is null or empty.
        /// </summary>
        public string ExpDate
        {
            get
            {
                if (string.IsNullOrEmpty(CreditCardMonth) || string.IsNullOrEmpty(CreditCardYear))
                {
                    return null;
                }
                else
                {
                    return CreditCardMonth + "/" + CreditCardYear;
                }

            }
        }

        public string NameOnCard { get; set; }

        public bool NotShareToChild { get; set; }

        public string Cvv { get; set; }

        public string Address { get; set; }
        public string PostalCode { get; set; }
        /// <summary>
        /// Joins the non-empty parts with ", ": Address "A" and PostalCode "P" give "A, P", and a
        /// postal code alone gives "P". With neither part it returns an empty string, never null.
        /// </summary>
        public string AddressInfo
        {
            get
            {
                var result = string.Empty;
                if (!string.IsNullOrEmpty(Address))
                {
                    result += Address;
                }
                if (!string.IsNullOrEmpty(PostalCode))
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ", ";
                    }
                    result += PostalCode;
                }
                return result;
            }
        }
        public CreditCardTypes CreditCardType { get; set; }

        public string State { get; set; }
        public string City { get; set; }
        public string Country { get; set; }

        public bool IsValidated { get; set; }
        public bool IsExpired { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Builds "DisplayName (NameOnCard - Exp: MM/YY)" and leaves out missing parts. With no
        /// name the result is "Visa **1234 (Exp: 05/27)", and with neither name nor expiry it is
        /// just DisplayName, which may be null.
        /// </summary>
        public override string ToString()
        {
            string dateInfo = string.Empty;
            if (!string.IsNullOrEmpty(NameOnCard))
            {
                dateInfo += NameOnCard;
            }
            if (!string.IsNullOrEmpty(ExpDate))
            {
                if (!string.IsNullOrEmpty(dateInfo))
                {
                    dateInfo += " - ";
                }
                dateInfo += "Exp: " + ExpDate;
            }
            if (!string.IsNullOrEmpty(dateInfo))
            {
                return DisplayName + " (" + dateInfo + ")";
            }
            return DisplayName;
        }

        /// <summary>
        /// Casts to object so the null checks don't call this operator again. Two nulls are equal;
        /// otherwise the left side's Equals decides, and that returns false for a null right side.
        /// </summary>
        public static bool operator ==(CustomerCreditCardDto obj1, CustomerCreditCardDto obj2)
        {
            if ((object)obj1 == null)
            {
                return ((object)obj2 == null);
            }
            return obj1.Equals(obj2);
        }

        public static bool operator !=(CustomerCreditCardDto obj1, CustomerCreditCardDto obj2)
        {
            return !(obj1 == obj2);
        }

        /// <summary>
        /// Id is left out, so the same card data with different Ids compares equal. GetHashCode is
        /// overridden alongside, from a subset of the same fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj is CustomerCreditCardDto p)
            {
                // IsValidated, IsExpired and IsDefault also take part, so two copies that differ
                // only in those flags are unequal.
                return CustomerId == p.CustomerId
                    && CreditCardNumber == p.CreditCardNumber
                    && DisplayName == p.DisplayName
                    && CreditCardMonth == p.CreditCardMonth
                    && CreditCardYear == p.CreditCardYear
                    && NameOnCard == p.NameOnCard
                    && Cvv == p.Cvv
                    && Address == p.Address
                    && PostalCode == p.PostalCode
                    && CreditCardType == p.CreditCardType
                    && State == p.State
                    && City == p.City
                    && Country == p.Country
                    && IsValidated == p.IsValidated
                    && IsExpired == p.IsExpired
                    && IsDefault == p.IsDefault
                    && NotShareToChild == p.NotShareToChild;
            }
            return false;
        }

        /// <summary>
        /// Mixes only CustomerId, number, month and year, with seed 17 and multiplier 31. All four
        /// fields are compared in Equals, so equal objects get equal hashes. unchecked lets the
        /// multiplication wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + CustomerId.GetHashCode();
                hash = hash * 31 + (CreditCardNumber?.GetHashCode() ?? 0);
                hash = hash * 31 + (CreditCardMonth?.GetHashCode() ?? 0);
                hash = hash * 31 + (CreditCardYear?.GetHashCode() ?? 0);
                return hash;
            }
        }


        /// <summary>
        /// Runs only when Id has no value and a number is present, so a saved card keeps its name.
        /// It takes the last four characters of the raw number as given, unlike GetLast4, which
        /// strips non-digits first.
        /// </summary>
        public void TryGenerateDisplayName()
        {
            if (!Id.HasValue && !string.IsNullOrEmpty(CreditCardNumber))
            {
                DisplayName = AttributeHelper.GetDisplayName<CreditCardTypes>(CreditCardType) + " **" + CreditCardNumber.Substring(CreditCardNumber.Length - 4);
            }
        }
    }
}
