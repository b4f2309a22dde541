/*
 * Represents a plain step value with an optional id and a display name.
 */
using OMS.Models.Shared.Base.ItemSelector;

namespace OMS.Measurements.Models.ItemSelector
{
    public class StepValueModel : IStepValue
    {
        public long? Id { get; set; }

        public string Name { get; set; }
    }
}
