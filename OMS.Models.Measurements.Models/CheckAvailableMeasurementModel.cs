/*
 * Carries an item set id, the dimension values already selected, the values to test against them,
 * and a flag for including all selected values.
 */
namespace OMS.Models.Measurements.Models
{
    using OMS.Models.Shared.Dictionaries.Dimension;

    public class CheckAvailableMeasurementModel
    {
        public long ItemSetId { get; set; }
        public DimensionValueDto[] SelectedDimensionValues { get; set; }
        public DimensionValueDto[] DimensionValuesToCheck { get; set; }
        public bool ShouldIncludeAllSelectedValues { get; set; }
    }
}
