/*
 * Carries the discount campaign dialog's inputs: the current selection, the customer and customer
 * type, order total and quantity, and the order's item rows.
 */
using System.Collections.Generic;
using OMS.Models.Shared.DiscountCampaign;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

public class PointOfSaleDiscountCampaignDialogModel
{
    public DiscountCampaignShortModel SelectedCampaign { get; set; }

    public long CustomerId { get; set; }

    public long? CustomerTypeId { get; set; }

    public bool IsAnonymousCustomer { get; set; }

    public decimal Total { get; set; }

    public decimal Qty { get; set; }

    public List<PointOfSaleItemViewModel> OrderItems { get; set; }
}
