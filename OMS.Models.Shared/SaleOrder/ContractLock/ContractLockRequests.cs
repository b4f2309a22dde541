using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.ContractLock
{
    /// <summary>
    /// Removes the contract lock of a sale order; Reason comes from the remove dialog.
    /// </summary>
    public class RemoveContractLockRequest
    {
        public long SaleOrderId { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>
    /// Replaces the access grants of a contract-locked sale order with those from the permissions dialog.
    /// </summary>
    public class SaveContractLockGrantsRequest
    {
        public long SaleOrderId { get; set; }
        public IList<ContractLockGrantDto> Grants { get; set; } = new List<ContractLockGrantDto>();
    }
}
