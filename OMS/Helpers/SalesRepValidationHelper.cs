/*
 * Checks that the main sales rep is not repeated among the alternate reps, comparing by Id. A main
 * rep without an Id, or an empty alternate list, counts as valid.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Extensions;

using OMS.Models.Shared.Dictionaries.SaleRep;

namespace OMS.Helpers
{
    public static class SalesRepValidationHelper
    {
        public static bool IsSalesRepValid(SalesRepresentativeDto mainRep, IList<SalesRepresentativeDto> altSalesReps)
        {
            if (mainRep?.Id == null)
            {
                return true;
            }

            if (altSalesReps.IsEmpty())
            {
                return true;
            }

            return altSalesReps.All(x => x.Id != mainRep.Id);
        }
    }
}
