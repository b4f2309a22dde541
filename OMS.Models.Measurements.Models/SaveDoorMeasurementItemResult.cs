/*
 * Pairs the base data of a saved door measurement with its labels, which it exposes through
 * ILabelRelation.
 */
namespace OMS.Models.Measurements.Models
{
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Dictionaries.Label;
    using OMS.Models.Shared.Interfaces;
    using System.Collections.Generic;

    public class SaveDoorMeasurementItemResult : BaseDto, ILabelRelation
    {
        public List<LabelDto> Labels { get; set; }
    }
}
