/*
 * Carries one dimension value as attached to an item, with the value's text fields, its override
 * and inactive flags, and its unit of measure, and implements IUnitOfMeasured. Newtonsoft.Json
 * skips the members marked JsonIgnore, so JSON output carries the unit only as the nested
 * UnitOfMeasure object and leaves out both department ids.
 */
using Newtonsoft.Json;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Models.Shared.Item.Dimensions;

public class SaveItemDimensionDto : IUnitOfMeasured
{
    public long DimensionId { get; set; }
    public string DimensionShortName { get; set; }
    public long DimensionValueId { get; set; }
    public string DimensionValueShort { get; set; }
    public string DimensionValue { get; set; }
    public string DimensionValueName { get; set; }
    public string DimensionValueDescription { get; set; }
    public string DimensionValueManufacturerNumber { get; set; }
    public bool DimensionValueInactive { get; set; }
    public int DimensionValuePriorityNumber { get; set; }
    public bool DimensionValueOverrideName { get; set; }
    public bool DimensionValueOverrideDescription { get; set; }
    public bool DimensionValueOverrideManufacturerNumber { get; set; }
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    [JsonIgnore]
    public long? DepartmentId { get; set; }
    [JsonIgnore]
    public long? DimensionDepartmentId { get; set; }
}
