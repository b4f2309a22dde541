/*
 * Asks to remove a customer approval, optionally keeping a copy of the signed proposal.
 */
namespace OMS.Models.Shared.SaleOrder
{
    public class RemoveSaleOrderCustomerApprovalContract
    {
        public long SaleOrderId { get; set; }
        public bool KeepCopyOfSignedProposal { get; set; }
    }
}
