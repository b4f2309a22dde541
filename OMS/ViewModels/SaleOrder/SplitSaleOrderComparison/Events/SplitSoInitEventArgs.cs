/*
 * Carries an init model to event handlers; Data is set once by the constructor and cannot be
 * reassigned afterwards.
 */
using System;
using OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;

namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Events;

public class SplitSoInitEventArgs : EventArgs
{
    public SplitSoInitEventArgs(SplitSaleOrderComparisonInitModel data)
    {
        Data = data;
    }
    
    public SplitSaleOrderComparisonInitModel Data { get; }
}
