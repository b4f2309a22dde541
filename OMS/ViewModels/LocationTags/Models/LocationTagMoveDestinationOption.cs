using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.LocationTag;

namespace OMS.ViewModels.LocationTags.Models
{
    /// <summary>
    /// Destination choice for a MOVE-mode Qty cell. One of
    /// <see cref="ExistingRow"/> and <see cref="NewTag"/> is set by the factory methods.
    /// </summary>
    public class LocationTagMoveDestinationOption
    {
        /// <summary>Existing tag row already on the order; null for new-tag options.</summary>
        public LocationTagRelationDto ExistingRow { get; set; }

        /// <summary>Dictionary tag for a new destination; null for existing rows.</summary>
        public DynamicDictionaryItemDto NewTag { get; set; }

        /// <summary>Qty already at this destination. Existing rows expose their real Qty; new-tag options are always 0.</summary>
        public decimal CurrentQty => ExistingRow?.Qty ?? 0m;

        /// <summary>The dictionary item of the destination's tag, whichever kind it is.</summary>
        public long? DynamicDictionaryItemId => ExistingRow?.DynamicDictionaryItemId ?? NewTag?.Id;

        public static LocationTagMoveDestinationOption ForExisting(LocationTagRelationDto row) =>
            new LocationTagMoveDestinationOption { ExistingRow = row };

        public static LocationTagMoveDestinationOption ForNew(DynamicDictionaryItemDto tag) =>
            new LocationTagMoveDestinationOption { NewTag = tag };
    }
}
