/*
 * Id with child ids, plus a CombineReplacementPos flag for draft creation.
 */
namespace OMS.Models.Shared.Base
{
    public class CreateDraftPurchaseOrderModel : IdModelWithChild
    {
        public bool CombineReplacementPos { get; set; }
    }
}
