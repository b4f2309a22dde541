/*
 * Edit view of one transfer order line. It holds the item and unit as nested DTOs with JsonIgnore
 * ids; requested, available, shipped and received quantities; line and receive statuses; case and
 * pallet packing figures; a carton rule; linked customers and pallets; and pallet reassignments.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.TransferOrder.Pallets;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.TransferOrder.Edit;

public class TransferOrderItemDto : BaseDto, IUnitOfMeasured, IDynamicDictionaryAreaSingleRelation
{
    public Guid? SectionId { get; set; }
    /// <summary>
    /// Only RequestIds gets an empty list; CustomerNames, Pallets and PalletReassignments start
    /// null and need null checks.
    /// </summary>
    public TransferOrderItemDto()
    {
        RequestIds = new List<long>();
    }

    public long TransferOrderId { get; set; }

    [JsonIgnore] public long? ItemId { get; set; }
    public SellingItemModel Item { get; set; }

    public decimal? Qty { get; set; }

    [JsonIgnore] public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public decimal AvailableQty { get; set; }
    public decimal? RequestsQty { get; set; }

    public decimal ReceivedQty { get; set; }
    public decimal ShippedQty { get; set; }
    
    public bool IsProcessed { get; set; } = false;

    public TransferOrderItemStatus Status { get; set; }

    public TransferOrderItemReceiveStatus ReceiveStatus { get; set; }
    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    /// <summary>
    /// Text form of the request ids, kept out of JSON. Nothing here parses it into RequestIds, so
    /// the two differ until other code copies one into the other.
    /// </summary>
    [JsonIgnore] 
    public string RequestIdsStr { get; set; }

    public IList<long> RequestIds { get; set; }
    public decimal? CasePack { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public long? CartonCBMRuleId { get; set; }
    public CartonCBMRuleDto CartonCBMRule { get; set; }
    public int Index { get; set; }
    
    public IList<string> CustomerNames { get; set; }

    public IList<NameDto> Pallets { get; set; }
    
    public NameDescriptionDto DynamicDictionaryArea { get; set; }
    public IList<TransferOrderPalletReassignmentDto> PalletReassignments { get; set; }
}
