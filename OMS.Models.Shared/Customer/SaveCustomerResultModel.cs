/*
 * Result of a full customer save: the customer, a name clash flag, the concurrency version and
 * price conflicts. Both lists start empty, so a result with nothing to report still gives empty
 * lists rather than null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer
{
    public class SaveCustomerResultModel
    {
        public CustomerDto Customer { get; set; }
        public bool NameIsNotUnique { get; set; }
        public long ConcurrencyVersion { get; set; }
        public List<CustomerItemPriceConflictDto> PriceConflicts { get; set; } = new List<CustomerItemPriceConflictDto>();

        /// <summary>
        /// Non-blocking warnings about entered credit card dates.
        /// </summary>
        public List<string> CardValidationWarnings { get; set; } = new List<string>();
    }
}
