/*
 * Pairs a tag's name, colour and kind with a count and an optional route pickup stage.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.DocumentTag
{
    public class DocumentTagCounterDto : NameDto
    {
        public string Color { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Defaults to General when not set.
        /// </summary>
        public TagKind Kind { get; set; } = TagKind.General;

        public int? RoutePickupStageValue { get; set; }
        
        /// <summary>
        /// Casts the stored int to the enum on each read; null stays null, and an int outside the
        /// enum's members is cast as is.
        /// </summary>
        public RoutePickupStage? RoutePickupStage => this.RoutePickupStageValue == null ? (RoutePickupStage?)null : (RoutePickupStage)this.RoutePickupStageValue;
    }
}
