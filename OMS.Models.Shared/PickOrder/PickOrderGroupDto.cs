using System.Collections.Generic;
using System.ComponentModel;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PickOrder
{
    /// <summary>
    /// A group of picking work made from the schedule: its name, kind, comment and the item
    /// categories it covers.
    /// </summary>
    public class PickOrderGroupDto : BaseDto
    {
        public string Name { get; set; }
        public PickOrderGroupType GroupType { get; set; }
        public string Comment { get; set; }
        public IList<long?> CategoryIds { get; set; }
    }

    /// <summary>
    /// The kind of a pick order group.
    /// </summary>
    public enum PickOrderGroupType
    {
        /// <summary>
        /// Items ready to pick right away, sent from the shipping schedule.
        /// </summary>
        [Description("Ready/Hot")]
        ReadyHot = 0,
    }
}
