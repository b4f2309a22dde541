/*
 * Pallet overview item quantity tagged with a unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomPalletOverviewItem : IUomObject
    {
        decimal Qty { get; set; }
    }
}
