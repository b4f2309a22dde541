using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

/// <summary>
/// A line quantity in the unit it is sold in, with the item's base unit.
/// </summary>
public class UomQuantityModel
{
    public UomQuantityModel(decimal? qty, UnitOfMeasureDto unitOfMeasure, UnitOfMeasureDto baseUnitOfMeasure)
    {
        Qty = qty;
        UnitOfMeasure = unitOfMeasure;
        BaseUnitOfMeasure = baseUnitOfMeasure;
    }

    public decimal? Qty { get; }

    public UnitOfMeasureDto UnitOfMeasure { get; }

    public UnitOfMeasureDto BaseUnitOfMeasure { get; }

    /// <summary>
    /// How the quantity converts from its unit into the base unit.
    /// </summary>
    public UocQuantitySchema GetUocQuantitySchema() => new UocQuantitySchema(UnitOfMeasure, BaseUnitOfMeasure);
}

/// <summary>
/// The unit-of-conversion schema of a quantity: the unit it is given in and the base unit.
/// </summary>
public class UocQuantitySchema
{
    public UocQuantitySchema(UnitOfMeasureDto unitOfMeasure, UnitOfMeasureDto baseUnitOfMeasure)
    {
        UnitOfMeasure = unitOfMeasure;
        BaseUnitOfMeasure = baseUnitOfMeasure;
    }

    public UnitOfMeasureDto UnitOfMeasure { get; }

    public UnitOfMeasureDto BaseUnitOfMeasure { get; }

    /// <summary>
    /// Whether the quantity is given in a unit other than the base unit, so it converts.
    /// </summary>
    public bool HasUoc() => UnitOfMeasure?.Id != null && UnitOfMeasure.Id != BaseUnitOfMeasure?.Id;
}
