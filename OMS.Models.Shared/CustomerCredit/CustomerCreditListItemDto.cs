/*
 * Holds one customer credit as a list row: header totals, status, customer names, tag and
 * attention data, email timestamps and route links. It carries both a header attention reason and
 * per-line attention details, along with the open task count and task names. ToString returns
 * Number as it stands, which can be null.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums.Credits;

namespace OMS.Models.Shared.CustomerCredit;

public class CustomerCreditListItemDto : BaseDto, IBrandRelation, ICategoryRelation, IOpenUserTasksDto,
    ILineAttentionListTarget, IHeaderAttentionTarget
{
    /// <summary>
    /// The count and the OpenUserTasks list further down are set independently; nothing here keeps
    /// the count equal to the list's length.
    /// </summary>
    public int OpenUserTasksCount { get; set; }
    public long? TagId { get; set; }
    public string? TagName { get; set; }
    public string? TagColor { get; set; }
    public string? TagHighlightColor { get; set; }
    /// <summary>
    /// The reason id, the description and the reason object are separate properties, and none of
    /// them is derived from another.
    /// </summary>
    public long? AttentionNeededReasonId { get; set; }
    public string? AttentionNeededReasonDescription { get; set; }
    public AttentionNeededReasonDto? AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string? AttentionNeededUserName { get; set; }
    /// <summary>
    /// This flag is set apart from LineAttentionDetails; the class does not compute one from the
    /// other.
    /// </summary>
    public bool HasLineAttentionNeeded { get; set; }
    public string? Number { get; set; }
    public decimal SubTotal { get; set; }
    public decimal Total { get; set; }
    public decimal TaxAmount { get; set; }
    public long? CustomerId { get; set; }
    public string? CustomerName { get; set; }
    public string? CustomerDisplayName { get; set; }
    public CustomerCreditStatus Status { get; set; }
    public DateTime? ReturnDate { get; set; }
    /// <summary>
    /// Brands and Categories start as null behind null!, so they stay null until whoever fills the
    /// row assigns them.
    /// </summary>
    public List<BrandDto> Brands { get; set; } = null!;
    public List<NameDescriptionDto> Categories { get; set; } = null!;
    public bool HaveCurrency { get; set; }
    public string? CustomerPO { get; set; }
    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }
    public long? CreatedFromShippingRouteId { get; set; }
    public string? CreatedFromShippingRouteNumber { get; set; }
    /// <summary>
    /// Unlike Brands and Categories, this list and OpenUserTasks start empty, so lines can be added
    /// without a null check.
    /// </summary>
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();
    public long? AttentionRouteId { get; set; }
    public string? AttentionRouteNumber { get; set; }
    public long? RouteId { get; set; }
    public string? RouteNumber { get; set; }

    public override string ToString()
    {
        return Number!;
    }
    
    /// <summary>
    /// Name list of open user tasks for this document's header info dropdown.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();
}
