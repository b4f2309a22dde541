/*
 * One transfer order line in a save: quantity, item and unit, the request ids it covers, case and
 * pallet packing figures, a carton rule id, its Index position, a dynamic dictionary area and
 * optional pallet reassignments.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.TransferOrder.Pallets;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.TransferOrder.Contracts.Save;

public class SaveTransferOrderItemContract : BaseDto, IDynamicDictionaryAreaSingleRelation
{
    /// <summary>
    /// Only RequestIds gets an empty list; PalletReassignments starts null, so readers check it
    /// before use.
    /// </summary>
    public SaveTransferOrderItemContract()
    {
        RequestIds = new List<long>();
    }
    public decimal Qty { get; set; }
    public long ItemId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public IList<long> RequestIds { get; set; }
    public decimal? CasePack { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public long? CartonCBMRuleId { get; set; }
    public int Index { get; set; }
    
    public NameDescriptionDto DynamicDictionaryArea { get; set; }
    public bool SkipCreatePallets { get; set; }

    public IList<TransferOrderPalletReassignmentDto> PalletReassignments { get; set; }
}
