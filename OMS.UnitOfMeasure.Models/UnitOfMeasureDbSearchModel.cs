namespace OMS.UnitOfMeasure.Models
{
    /// <summary>
    /// Looks up stored units of measure by the name of the main unit of a set.
    /// </summary>
    public class UnitOfMeasureDbSearchModel
    {
        public string? MainUnitOfMeasure { get; set; }
    }
}
