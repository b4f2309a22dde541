using OMS.Models.Shared.Dictionaries.LocationTag;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.LocationTags.Models
{
    /// <summary>
    /// View-parameters input for the shared <c>ManageLocationTagDialog</c>. Built by
    /// <see cref="OMS.ViewModels.LocationTags.LocationTagsController"/> on the host open path.
    /// </summary>
    public class ManageLocationTagDialogInputModel
    {
        /// <summary>
        /// ID of the sale order this dialog works on.
        /// </summary>
        public long SaleOrderId { get; set; }

        /// <summary>
        /// RelationId of the source row that clicking opened on.
        /// </summary>
        public Guid? RelationId { get; set; }

        /// <summary>Snapshot of the panel rows the host was displaying.</summary>
        public IList<LocationTagRelationDto> Rows { get; set; } = new List<LocationTagRelationDto>();

        /// <summary>
        /// Ship order IDs that are authoritative for this form. Item Receipt details passes only the
        /// current section's ship orders.
        /// </summary>
        public IList<long> ShipOrderIds { get; set; } = new List<long>();

        /// <summary>
        /// Optional number of the host document the dialog was opened from.
        /// </summary>
        public string SourceDocumentNumber { get; set; }

        /// <summary>
        /// Optional type of the host document the dialog was opened from.
        /// </summary>
        public BusinessObjectType? SourceDocumentType { get; set; }
    }
}
