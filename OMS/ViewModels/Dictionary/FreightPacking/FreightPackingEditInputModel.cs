/*
 * Name and warehouse id mapped onto a new freight packing entry.
 */
namespace OMS.ViewModels.Dictionary.FreightPacking;

public class FreightPackingEditInputModel
{
     public string Name { get; set; }

     public long? WarehouseId { get; set; }
}
