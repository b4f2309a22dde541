/*
 * One measure in a set save request, with names, flags and three coefficients; Id is nullable
 * while the coefficients are non-nullable and default to zero.
 */
namespace OMS.UnitOfMeasure.Models.Save
{
    public class UnitOfMeasureSetMeasureSaveDto
    {
        public long? Id { get; set; }

        public string? Name { get; set; }

        public string? Abbreviation { get; set; }

        public bool IsDefault { get; set; }

        public bool IsEnabled { get; set; }

        public decimal Coef { get; set; }

        public decimal SaleCoef { get; set; }

        public decimal InventoryCoef { get; set; }
    }
}
