/*
 * Options for making PO drafts from the ids inherited from IdsModel; the five flags switch
 * creation choices and default to false.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.Save
{
    public class CreatePoDraftFromRequestsModel : IdsModel
    {
        public bool IsDeleted { get; set; }

        public bool SkipTruckType { get; set; }

        public bool GroupByCustomer { get; set; }

        public bool MarkRequestsAsUsed { get; set; }

        public bool CombineReplacementPos { get; set; }
    }
}
