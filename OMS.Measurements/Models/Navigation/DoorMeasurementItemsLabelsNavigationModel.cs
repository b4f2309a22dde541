/*
 * Carries a list of door measurement item view models and an add-only flag.
 */
using OMS.Measurements.ViewModels.DoorMeasurementItems;

namespace OMS.Measurements.Models.Navigation;

public class DoorMeasurementItemsLabelsNavigationModel
{
    public bool IsAddOnly { get; set; }
    public IList<DoorMeasurementItemViewModel> Items { get; set; }
}
