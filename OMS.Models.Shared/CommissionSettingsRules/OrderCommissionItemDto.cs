/*
 * Commission details for one order line. It extends CommissionDto with cost, margin, sales rep,
 * margin bounds and warning flags, and a list of complex commissions.
 */
namespace OMS.Models.Shared.CommissionSettingsRules;

using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Shared.Common.Extensions;

public class OrderCommissionItemDto : CommissionDto
{
    /// <summary>
    /// Starts ComplexCommission as an empty list so that HasComplexCommission has a list to read on
    /// a new instance.
    /// </summary>
    public OrderCommissionItemDto()
    {
        ComplexCommission = new List<ComplexCommissionDto>();
    }

    public long? LinkedOrderItemId { get; set; }

    public string LinkedOrderNumber { get; set; }

    public decimal ActualCost { get; set; }

    public decimal LandedCostAmount { get; set; }

    public decimal GrossMargin { get; set; }

    public decimal GrossMarginPercent { get; set; }

    public SalesRepresentativeDto SalesRep { get; set; }

    /// <summary>
    /// The min and max margin percentages are nullable bounds, and either one can be absent.
    /// </summary>
    public decimal? MinMarginPercent { get; set; }

    public decimal? MaxMarginPercent { get; set; }

    public decimal? Qty { get; set; }

    /// <summary>
    /// The warning flags are stored, not computed here from GrossMarginPercent and the bounds.
    /// </summary>
    public bool MinMarginPercentWarning { get; set; }

    public bool MaxMarginPercentWarning { get; set; }

    /// <summary>
    /// Computed on every read from ComplexCommission through the IsNotEmpty extension; it is not
    /// stored.
    /// </summary>
    public bool HasComplexCommission => ComplexCommission.IsNotEmpty();

    public IList<ComplexCommissionDto> ComplexCommission { get; set; }
}
