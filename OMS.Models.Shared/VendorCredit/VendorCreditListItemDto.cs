/*
 * List row for a vendor credit. It holds number, vendor, reference, status, return date, total,
 * open user tasks, document tag, header and line attention details, brands, categories, labels,
 * linked expenses and email timing. Through its interfaces, shared list code can attach relations,
 * open tasks and attention data to it.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.VendorCredit;

public class VendorCreditListItemDto : NumberDto,
    IBrandRelation,
    ICategoryRelation,
    ILabelRelation,
    IOpenUserTasksDto,
    ILineAttentionListTarget,
    IHeaderAttentionTarget
{
    /// <summary>
    /// Returns only the document number, so string formatting and debugger views show it.
    /// </summary>
    public override string ToString()
    {
        return Number;
    }

    /// <summary>
    /// Starts as an empty list, so rows without tasks never expose null. OpenUserTasksCount is set
    /// on its own and is not derived from this list.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

    public int OpenUserTasksCount { get; set; }

    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }

    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }

    public long? CreatedFromShippingRouteId { get; set; }
    public string CreatedFromShippingRouteNumber { get; set; }
    /// <summary>
    /// A separate flag, not computed from LineAttentionDetails.
    /// </summary>
    public bool HasLineAttentionNeeded { get; set; }

    /// <summary>
    /// Starts empty, so a row with no line attention holds a list rather than null.
    /// </summary>
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();

    public decimal Total { get; set; }

    public long? VendorId { get; set; }
    public string VendorName { get; set; }

    public string ReferenceNumber { get; set; }
    public VendorCreditStatus Status { get; set; }

    public DateTime? ReturnDate { get; set; }
    public bool HaveCurrency { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    // Related models
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public List<LabelDto> Labels { get; set; }
    public IList<string> LinkedExpenses { get; set; }

    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }
}
