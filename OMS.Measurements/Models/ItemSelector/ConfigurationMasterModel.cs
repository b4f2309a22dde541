/*
 * Groups a configuration's name, its steps, its value sets and whether several values may be
 * selected at once.
 */
namespace OMS.Measurements.Models.ItemSelector;

public class ConfigurationMasterModel
{
    public string Name { get; set; }
    
    public IList<ConfigurationMasterStepModel> Steps { get; set; }
    
    public IList<SetDimensionsModel> ValueSets { get; set; }
    public bool CanMultiSelectValues { get; set; }
}
