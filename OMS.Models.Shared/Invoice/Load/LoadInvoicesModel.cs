/*
 * Adds a load type and an amount-due switch to the inherited invoice ids.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.Invoice.Load
{
    public class LoadInvoicesModel : IdsModel
    {
        public OrderLoadType LoadType { get; set; }

        public bool LoadAmountDue { get; set; }
    }
}
