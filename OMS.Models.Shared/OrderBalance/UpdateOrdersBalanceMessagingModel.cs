/*
 * Groups balance-update targets (customer ids, vendor ids and order messages), each held in a
 * locking SynchronizedCollection so several threads can add at once.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.OrderBalance
{
    public class UpdateOrdersBalanceMessagingModel
    {
        public SynchronizedCollection<long> Customers { get; set; }
        public SynchronizedCollection<long> Vendors { get; set; }
        public SynchronizedCollection<UpdateOrderBalanceMessagingModel> Orders { get; set; }
    }
}
