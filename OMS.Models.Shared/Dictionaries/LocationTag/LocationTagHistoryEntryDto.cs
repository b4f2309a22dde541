/*
 * Records one location tag action: who and when, the tag and any target tag, quantities before and
 * after, the source document and a note.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Dictionaries.LocationTag;

public class LocationTagHistoryEntryDto
{
    public DateTime Date { get; set; }
    public string UserName { get; set; }
    public LocationTagHistoryAction Action { get; set; }
    public string ActionName => this.Action.GetEnumDescription();

    public long DynamicDictionaryItemId { get; set; }
    public string LocationTagName { get; set; }
    public long? TargetDynamicDictionaryItemId { get; set; }
    public string TargetLocationTagName { get; set; }

    public decimal? PreviousQty { get; set; }
    public decimal? NewQty { get; set; }
    /// <summary>
    /// Null when either quantity is missing; otherwise new minus previous, e.g. 10 to 7 gives -3.
    /// </summary>
    public decimal? ChangeQty => this.PreviousQty == null || this.NewQty == null
        ? null
        : this.NewQty - this.PreviousQty;

    public BusinessObjectType? SourceDocumentType { get; set; }
    /// <summary>
    /// Null when no source document type is set.
    /// </summary>
    public string SourceDocumentTypeName => this.SourceDocumentType?.GetEnumDescription();
    public string SourceDocumentNumber { get; set; }
    public string Note { get; set; }
}
