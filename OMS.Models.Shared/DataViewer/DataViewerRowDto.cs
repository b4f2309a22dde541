/*
 * One document row in the data viewer on NumberDto. It holds the entity, the customer, vendor and
 * party with their names, the dates, a status and type as plain ints, the amounts, the creator,
 * the create and update dates, and the rule tags as a JSON string.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.DataViewer;

public class DataViewerRowDto : NumberDto
{
    public BusinessObjectType EntityType { get; set; }
    public long EntityId { get; set; }
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
    public long? VendorId { get; set; }
    public string VendorName { get; set; }
    public long? PartyId { get; set; }
    public string PartyName { get; set; }
    public DateTime? Date { get; set; }
    public DateTime? DueDate { get; set; }
    public int? Status { get; set; }
    public int? Type { get; set; }
    public decimal? SubTotal { get; set; }
    public decimal? Total { get; set; }
    public decimal? OpenBalance { get; set; }
    public long? CreatedByUserId { get; set; }
    public string CreatedByName { get; set; }
    public DateTime CreateDate { get; set; }
    public DateTime? UpdateDate { get; set; }
    public string RuleTagsJson { get; set; }
}
