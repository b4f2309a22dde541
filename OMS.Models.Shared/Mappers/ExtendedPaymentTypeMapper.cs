/*
 * Expands a list of extended payment types into (payment type, card type) pairs, keeping input
 * order. Non-card types pair with a null card type. One value expands to two pairs, and values
 * without a case add nothing, so the output length can differ from the input length.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Mappers
{
    public static class ExtendedPaymentTypeMapper
    {
        public static IList<System.Tuple<PaymentType, CreditCardTypes?>> GetPaymentAndCardTypeByExtendedType(IList<ExtendedPaymentType> types)
        {
            var response = new List<System.Tuple<PaymentType, CreditCardTypes?>>();

            // Duplicates in the input are repeated in the output; a null list throws.
            foreach (var type in types)
            {
                // There is no default branch, so any enum value not listed here is silently
                // dropped.
                switch (type)
                {
                    case ExtendedPaymentType.PO:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.Po, null));
                        break;
                    case ExtendedPaymentType.Cash:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.Cash, null));
                        break;
                    case ExtendedPaymentType.CreditCardAmericanExpress:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.CreditCard, CreditCardTypes.AmericanExpress));
                        break;
                    case ExtendedPaymentType.CreditCardVisa:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.CreditCard, CreditCardTypes.Visa));
                        break;
                    case ExtendedPaymentType.CreditCardMasterCard:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.CreditCard, CreditCardTypes.MasterCard));
                        break;
                    case ExtendedPaymentType.CreditCardDiscover:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.CreditCard, CreditCardTypes.Discover));
                        break;
                    // Adds two card entries for one input, e.g. [Cash, Diners] gives (Cash, null),
                    // (CreditCard, Diners), (CreditCard, Jcb).
                    case ExtendedPaymentType.Diners:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.CreditCard, CreditCardTypes.Diners));
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.CreditCard, CreditCardTypes.Jcb));
                        break;
                    case ExtendedPaymentType.BankTransfer:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.BankTransfer, null));
                        break;
                    case ExtendedPaymentType.Check:
                        response.Add(new System.Tuple<PaymentType, CreditCardTypes?>(PaymentType.Check, null));
                        break;
                }
            }

            return response;
        }
    }
}
