/*
 * Extends the base filter for the data viewer. It picks a source type and an optional source rule,
 * then narrows rows by result state, contains-text matches, first and last seen dates, entity
 * types, parties, creators, status ids and rule ids. Document fields follow as ranges, each with
 * optional From and To bounds, for date, due date, total and open balance, plus an overdue-only
 * flag.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Automation;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.DataViewer;

public class DataViewerFilter : BaseFilter
{
    public DataViewerSourceType SourceType { get; set; }
    public Guid? SourceRuleId { get; set; }
    public bool IncludeClearedResults { get; set; }
    public IList<AutomationResultState> ResultStates { get; set; }
    public string ResultKeyContains { get; set; }
    public string SourceTypeContains { get; set; }
    public string SourceIdContains { get; set; }
    public DateTime? FirstSeenFrom { get; set; }
    public DateTime? FirstSeenTo { get; set; }
    public DateTime? LastSeenFrom { get; set; }
    public DateTime? LastSeenTo { get; set; }
    public IList<BusinessObjectType> EntityTypes { get; set; }
    public IList<long> CustomerIds { get; set; }
    public IList<long> VendorIds { get; set; }
    public IList<long> CreatedByIds { get; set; }
    public IList<long> StatusCompositeIds { get; set; }
    public IList<Guid> RuleIds { get; set; }
    public string NumberContains { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public DateTime? DueDateFrom { get; set; }
    public DateTime? DueDateTo { get; set; }
    public decimal? TotalFrom { get; set; }
    public decimal? TotalTo { get; set; }
    public decimal? OpenBalanceFrom { get; set; }
    public decimal? OpenBalanceTo { get; set; }
    public bool OverdueOnly { get; set; }
}
