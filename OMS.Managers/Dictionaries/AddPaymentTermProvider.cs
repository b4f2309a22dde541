/*
 * Applies the generic add-through-dialog flow to PaymentTermDto records.
 */
using OMS.Managers.Dictionaries.Base;
using OMS.Models.Shared.PaymentTerm;

namespace OMS.Managers.Dictionaries
{
    public class AddPaymentTermProvider : AddNamedDictionaryBaseProvider<PaymentTermDto>
    {
    }
}
