/*
 * Holds brand, customer and offer group filters that the history panel copies into both its order
 * and invoice history lists.
 */
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.DetailedPanels.Models;

public class SoHistoryListDetailedPanelModel
{
    public IList<long> BrandIds { get; set; }
    public IList<long> CustomerIds { get; set; }
    public Guid? InventoryOfferGroupId { get; set; }
}
