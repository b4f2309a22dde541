/*
 * One ship order item row in bulk pallet assignment: the item, its order and customer, the pallet,
 * the unit of measure and barcodes, and how much of its quantity is assigned or left over.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Tags;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;

public class BulkAssignPalletItemDto : IUomObject, IBrandRelation
{
    public long? PalletId { get; set; }
    public string PalletName { get; set; }
    
    public long ItemId { get; set; }
    public long? ImageId { get; set; }
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }

    public long ShipOrderItemId { get; set; }

    public long ShipOrderId { get; set; }
    public string ShipOrderNumber { get;set; }

    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    
    public decimal ShipOrderItemQty { get; set; }


    /// <summary>
    /// Left out of Newtonsoft JSON; clients get the UnitOfMeasure object.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public decimal AssignedQty { get; set; }
    public decimal NotAssignedQty { get; set; }

    public decimal? UnitPerCase { get; set; }

    /// <summary>
    /// Assigned plus not assigned, e.g. 6 assigned and 4 left gives 10.
    /// </summary>
    public decimal TotalQty => AssignedQty +  NotAssignedQty;
    
    public string SkuBarcode { get; set; }
    public string BarcodeForPrint { get; set; }
    public string UpcBarcode { get; set; }
    
    public decimal Amount { get; set; }
    
    public string ManufacturerPartNumber { get; set; }

    public bool CanCreateLabel { get; set; }
    
    /// <summary>
    /// Id aliases ItemId; assigning null leaves ItemId unchanged instead of failing the cast to
    /// long.
    /// </summary>
    public long? Id
    {
        get => this.ItemId;
        set
        {
            if (value is not null)
            {
                this.ItemId = (long)value;
            }
        }
    }
    
    public List<BrandDto> Brands { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
}
