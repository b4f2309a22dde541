/*
 * Extends an id model with an optional item configuration id and two requirement-related flags.
 */
namespace OMS.Models.Measurements.Models
{
    using OMS.Models.Shared.Base;

    public class InitBaseItemConfigurationModel : IdModel
    {
        public long? ItemConfigurationId { get; set; }

        public bool SkipRequirements { get; set; }

        public bool HasJambsRequirements { get; set; }
    }
}
