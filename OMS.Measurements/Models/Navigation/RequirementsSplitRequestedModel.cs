/*
 * Pairs the door measurement item view models chosen for splitting with the list of all
 * requirements.
 */
using OMS.Measurements.ViewModels.DoorMeasurementItems;

namespace OMS.Measurements.Models.Navigation;

public class RequirementsSplitRequestedModel
{
    public IList<DoorMeasurementItemViewModel> RequirementsForSplit { get; set; }
    
    public IList<DoorMeasurementItemViewModel> AllRequirements { get; set; }
    
}
