using OMS.Models.Shared.Dictionaries.LocationTag;

namespace OMS.ViewModels.LocationTags.Models
{
    /// <summary>Input for the shared <c>ReduceLocationTagDialog</c>.</summary>
    public class ReduceLocationTagDialogInputModel
    {
        /// <summary>Pick order the Reduce should run against.</summary>
        public long PickOrderId { get; set; }

        /// <summary>RelationId of the current panel row the operator clicked.</summary>
        public Guid? SelectedRelationId { get; set; }

        /// <summary>Snapshot of what the panel was displaying when the dialog was opened.</summary>
        public IList<LocationTagRelationDto> Rows { get; set; } = new List<LocationTagRelationDto>();
    }
}
