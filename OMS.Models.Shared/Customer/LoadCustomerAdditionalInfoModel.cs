/*
 * Request to load a customer's additional info by id, optionally with special order counters.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class LoadCustomerAdditionalInfoModel : IdModel
    {
        public bool LoadSpecialOrdersCounter { get; set; }
    }
}
