/*
 * Scrubs card data on ICreditCard objects in place: the number is cleared and the CVV is replaced
 * by a mask of the same length.
 */
using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Extensions
{
    public static class CreditCardExtensions
    {
        public static IList<T> ClearCreditCards<T>(this IList<T> cards)
            where T : ICreditCard
        {
            // Mutates each card and returns the same list so calls can be chained.
            foreach (T card in cards)
            {
                card.ClearCreditCard();
            }
            return cards;
        }

        public static T ClearCreditCard<T>(this T card)
            where T : ICreditCard
        {
            card.CreditCardNumber = null;
            card.Cvv = CreateCvvMasc(card.Cvv);

            return card;
        }

        public static string CreateCvvMasc(this string cvv)
        {
            if (cvv == null)
            {
                return null;
            }

            var cvvLength = cvv.Length;
            var cvvMasc = string.Empty;
            // Appends one asterisk per character, so "123" becomes "***"; an empty string stays
            // empty.
            for (int i = 0; i < cvvLength; i++)
            {
                cvvMasc += "*";
            }
            return cvvMasc;
        }
    }
}
