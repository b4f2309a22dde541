/*
 * Request to load customers by ids, with flags for display name and special order counters.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class LoadCustomerByIdModel : IdsModel
    {
        public bool ReturnCustomerDisplayName { get; set; }
        public bool LoadSpecialOrdersCounter { get; set; }
    }
}
