namespace OMS.Models.Shared.Reports.Receiving;

/// <summary>
/// Report-wide totals for the receiving by item detail report. Each total is non-nullable, though
/// the row values it sums are nullable, so a total is 0 when no row has a value.
/// </summary>
public class ReceivingByItemDetailTotalsDto
{
    /// <summary>
    /// Gets or sets the total received quantity.
    /// </summary>
    public decimal TotalReceivedQty { get; set; }

    /// <summary>
    /// Gets or sets the total received amount.
    /// </summary>
    public decimal TotalReceivedAmount { get; set; }

    /// <summary>
    /// Gets or sets the total return quantity.
    /// </summary>
    public decimal TotalQtyReturn { get; set; }

    /// <summary>
    /// Gets or sets the total return amount.
    /// </summary>
    public decimal TotalReturnAmount { get; set; }

    /// <summary>
    /// Gets or sets the total landed cost.
    /// </summary>
    public decimal TotalLandedCost { get; set; }

    /// <summary>
    /// Gets or sets the total cost.
    /// </summary>
    public decimal TotalCost { get; set; }

    /// <summary>
    /// Gets or sets the total quantity available in stock.
    /// </summary>
    public decimal TotalQtyAvailableInStock { get; set; }

    /// <summary>
    /// Gets or sets the total allocated quantity.
    /// </summary>
    public decimal TotalQtyAllocated { get; set; }

    /// <summary>
    /// Gets or sets the total cost of items currently in stock.
    /// </summary>
    public decimal TotalCostOnInStockItems { get; set; }

    /// <summary>
    /// Gets or sets the total sold quantity.
    /// </summary>
    public decimal TotalSold { get; set; }

}
