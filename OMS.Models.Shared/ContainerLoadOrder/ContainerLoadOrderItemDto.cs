/*
 * Describes one item line of a container load order for reading: the selling item, weight, CBM,
 * carton and pallet figures, carton rule, purchase-order, used and remaining quantities, cost,
 * landed cost, unit of measure, and linked vendors, purchase orders, descriptions, notes, tags,
 * landed cost documents and attention data.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.ContainerLoadOrder;
public class ContainerLoadOrderItemDto : BaseDto, ITargetOrderDescription, ITargetNotes, IUnitOfMeasured, IOrderItemCustomData, IHaveOrderTags, IAttentionTarget
{
    /// <summary>
    /// Non-nullable and JsonIgnore, so after deserialization ItemId is 0; the item travels only as
    /// the nested Item object.
    /// </summary>
    [JsonIgnore]
    public long ItemId { get; set; }
    
    public int Index { get; set; }
    
    public SellingItemModel Item { get; set; }
    public NameDto Bill { get; set; }
    
    /// <summary>
    /// Also JsonIgnore and non-nullable, so it reads 0 after a JSON round trip.
    /// </summary>
    [JsonIgnore]
    public long ContainerLoadOrderId { get; set; }

    public decimal? ItemWeight { get; set; }
    
    public decimal? CBM { get; set; }
    
    public decimal? NumberOfCartons { get; set; }
    
    public decimal? QtyCarton { get; set; }
    
    public decimal? CasePerPallet { get; set; }
    
    public decimal? NumberOfPallets { get; set; }

    public long? CartonCBMRuleId { get; set; }

    public CartonCBMRuleDto CartonCBMRule { get; set; }

    public OrderItemCustomDataModel CustomData { get; set; }

    /// <summary>
    /// PoQty, UsedQty and RemainingQty are plain decimals set by whoever builds the DTO; nothing
    /// here derives RemainingQty from the other two.
    /// </summary>
    public decimal PoQty { get; set; }

    public decimal UsedQty { get; set; }

    public decimal? ItemCost { get; set; }

    public decimal RemainingQty { get; set; }
    
    public decimal? CltQty { get; set; }

    public decimal LandedCostAmountPerItemAmount { get; set; }

    public bool CanDelete { get; set; }
    
    public bool CanModify { get; set; }

    /// <summary>
    /// Hidden from JSON like the other ids; the unit reaches clients only through UnitOfMeasure.
    /// </summary>
    [JsonIgnore] 
    public long? UnitOfMeasureId{ get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public IList<NameDto> Vendors { get; set; }
    public IList<NameDto> PurchaseOrders { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
    /// <summary>
    /// A list of pairs rather than a dictionary, so the same long key may appear more than once.
    /// Newtonsoft writes each pair as an object with Key and Value.
    /// </summary>
    public IList<KeyValuePair<long, decimal>> PoItemQtys { get; set; }
    
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }

    public DateTime? AttentionNeededCreatedDate { get; set; }

    public string AttentionNeededUserName { get; set; }
}
