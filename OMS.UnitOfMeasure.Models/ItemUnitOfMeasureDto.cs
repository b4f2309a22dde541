namespace OMS.UnitOfMeasure.Models
{
    /// <summary>
    /// A unit of measure an item is created with.
    /// </summary>
    public class ItemUnitOfMeasureDto : UnitOfMeasureDto
    {
    }
}
