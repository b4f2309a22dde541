/*
 * Adds a CalculateCommission flag to the id list inherited from IdsModel.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Invoice.ProfitAndLoss;

public class LoadProfitAndLossModel : IdsModel
{
    public bool CalculateCommission { get; set; }
}
