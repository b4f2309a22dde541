/*
 * Turns card-brand strings into CreditCardTypes values through two extension methods that map the
 * same six brands but expect different spellings. Matching is exact and case-sensitive, so any
 * string not listed, including null, falls through to None.
 */
using OMS.Models.Shared.Enums.Payment;

namespace OMS.Models.Shared.Extensions;

public static class MerchantCardTypeExtensions
{
	public static CreditCardTypes ParseCreditCardTypeByName(this string cardType)
	{
		// None is kept when no case matches, for example "amex" or an empty string.
		CreditCardTypes result = CreditCardTypes.None;
		switch (cardType)
		{
		case "Amex":
			result = CreditCardTypes.AmericanExpress;
			break;
		case "Visa":
			result = CreditCardTypes.Visa;
			break;
		case "MasterCard":
			result = CreditCardTypes.MasterCard;
			break;
		case "Discover":
			result = CreditCardTypes.Discover;
			break;
		case "Diners":
			result = CreditCardTypes.Diners;
			break;
		case "JCB":
			result = CreditCardTypes.Jcb;
			break;
		}
		return result;
	}

	/// <summary>
	/// Expects upper-case names, so "Visa" returns None here and only "VISA" maps to Visa.
	/// </summary>
	public static CreditCardTypes ParseSequelPayCreditCardType(this string cardType)
	{
		CreditCardTypes result = CreditCardTypes.None;
		switch (cardType)
		{
		case "AMEX":
			result = CreditCardTypes.AmericanExpress;
			break;
		case "VISA":
			result = CreditCardTypes.Visa;
			break;
		case "MASTERCARD":
			result = CreditCardTypes.MasterCard;
			break;
		case "DISCOVER":
			result = CreditCardTypes.Discover;
			break;
		case "DINERS":
			result = CreditCardTypes.Diners;
			break;
		case "JCB":
			result = CreditCardTypes.Jcb;
			break;
		}
		return result;
	}
}
