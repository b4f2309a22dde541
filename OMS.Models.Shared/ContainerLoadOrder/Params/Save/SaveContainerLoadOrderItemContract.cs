/*
 * Input for one item line of a container load order: item id, position index, quantity, CBM, unit
 * of measure, case and pallet figures, carton rule, descriptions, tags, notes, custom data and
 * per-purchase-order quantities.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;

namespace OMS.Models.Shared.ContainerLoadOrder.Params.Save;

public class SaveContainerLoadOrderItemContract : BaseDto, IOrderItemCustomData, IHaveOrderTags, ITargetOrderDescription
{
    /// <summary>
    /// Non-nullable, so an item line sent without ItemId arrives as 0.
    /// </summary>
    public long ItemId { get; set; }

    public int Index { get; set; }

    public decimal? Qty { get; set; }

    public decimal? CBM { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public decimal? CasePack { get; set; }

    public decimal? QtyCasePack { get; set; }

    public decimal? CasePerPallet { get; set; }

    public decimal? NumberOfPallets { get; set; }

    public long? CartonCBMRuleId { get; set; }

    public IList<OrderDescriptionDto> Descriptions { get; set; }
    
    public IList<OrderTagDto> Tags { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    
    public OrderItemCustomDataModel CustomData { get; set; }

    /// <summary>
    /// A list of pairs rather than a dictionary, so repeated keys are kept as separate entries.
    /// </summary>
    public IList<KeyValuePair<long, decimal>> PoItemQtys { get; set; }
    
    public bool IsVendorDescriptionSet { get; set; }
}
