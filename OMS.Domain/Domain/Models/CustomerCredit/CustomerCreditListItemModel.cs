/*
 * Holds one row of a customer credit list: number, total, customer, status, return date, brands
 * and categories, customer PO, email timing and failure, tag display, attention-needed details for
 * the document and its lines, open user tasks and related shipping routes. ToString returns the
 * credit number, so lists and debuggers show a row by its number.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums.Credits;

namespace OMS.Domain.Models.CustomerCredit;

public class CustomerCreditListItemModel : IdModel, IBrandRelation, ICategoryRelation
{
    public string Number { get; set; }
    public decimal Total { get; set; }
    public bool HaveCurrency { get; set; }

    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string CustomerDisplayName { get; set; }

    public CustomerCreditStatus Status { get; set; }

    public DateTime? ReturnDate { get; set; }

    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public string CustomerPO { get; set; }
    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }
    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }

    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string? AttentionNeededUserName { get; set; }
    /// <summary>
    /// A separate flag from LineAttentionDetails; nothing here derives one from the other.
    /// </summary>
    public bool HasLineAttentionNeeded { get; set; }
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; }

    /// <summary>
    /// Stored apart from OpenUserTasks, so the model does not keep the count and the list in step,
    /// and whoever fills the row must set both.
    /// </summary>
    public int OpenUserTasksCount { get; set; }

    public IList<NameDto> OpenUserTasks { get; set; }

    public long? CreatedFromShippingRouteId { get; set; }
    public string CreatedFromShippingRouteNumber { get; set; }

    public long? AttentionRouteId { get; set; }
    public string AttentionRouteNumber { get; set; }

    public long? RouteId { get; set; }
    public string RouteNumber { get; set; }

    public override string ToString()
    {
        return Number;
    }
}
