/*
 * Pairs an edited transfer order save contract with a list of ActionModel entries sent alongside
 * it.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.TransferOrder.Contracts.Save;

public class UpdateProcessedTransferOrderContract
{
    public SaveTransferOrderContract TransferOrder { get; set; }

    public IList<ActionModel> Actions { get; set; }
}
