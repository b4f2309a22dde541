/*
 * Event data for the sale order alert: the unread count, and NeedAlert, which the provider sets to
 * true when that count is above zero.
 */
using System;

namespace OMS.Core.Providers.SaleOrder.Models
{
    public class SaleOrderAlertEventArgs : EventArgs
    {
        public SaleOrderAlertEventArgs(int unReadSaleOrdersCount, bool needAlert)
        {
            UnReadSaleOrdersCount = unReadSaleOrdersCount;
            NeedAlert = needAlert;
        }
        
        public int UnReadSaleOrdersCount { get; }
        
        public bool NeedAlert { get; }
    }
}
