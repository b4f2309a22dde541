/*
 * Chooses the tax code for a line: the customer's code wins unless it is missing or NonTaxable, in
 * which case the item's code is used, and that code may be null.
 */
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers.Interfaces;

namespace OMS.Shared.Common.Helpers
{
    public static class TaxCodeHelper
    {
        public static ITaxCodeModel GetTaxCode(ITaxCodeModel customerTaxCode, ITaxCodeModel itemTaxCode)
        {
            if (customerTaxCode == null || customerTaxCode.Type == TaxCodeType.NonTaxable)
            {
                return itemTaxCode;
            }

            return customerTaxCode;
        }
    }
}
