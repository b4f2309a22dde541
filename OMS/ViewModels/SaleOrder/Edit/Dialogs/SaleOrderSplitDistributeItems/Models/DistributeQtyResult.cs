/*
 * Result of the distribute-items dialog: the chosen mode, plus per-size values that stay empty in
 * Equal mode.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Customer;

namespace OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems.Models;

public class DistributeQtyResult
{
    public DistributeQtyType DistributeQtyType { get; set; }
    
    public Dictionary<CompanySize, decimal?> CompanyValues { get; set; }
}
