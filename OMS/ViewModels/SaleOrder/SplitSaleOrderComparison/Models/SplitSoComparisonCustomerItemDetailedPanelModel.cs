/*
 * Holds one item row for a customer in the split comparison detailed panel: nullable quantity,
 * cost and rate values, a rate-editing flag, and carton, unit-of-measure and selling-item
 * references. It has no logic, so any link between these values is kept by the code that fills it.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Item.SellingItem;
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Models;

public class SplitSoComparisonCustomerItemDetailedPanelModel
{
    public decimal? Qty { get; set; }
    public long? CustomerId { get; set; }
    public long? ItemId { get; set; }
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public long? SaleOrderItemId { get; set; }
    public decimal? Cost { get; set; }
    public decimal? EditRateValue { get; set; }
    public decimal? Rate { get; set; }
    /// <summary>
    /// Starts as false because nothing here initializes it.
    /// </summary>
    public bool IsRateEditing { get; set; }
    /// <summary>
    /// This and the other reference properties stay null until assigned.
    /// </summary>
    public CartonCBMRuleDto CartonCBMRule { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public SellingItemModel SellingItemModel { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePack { get; set; }
}
