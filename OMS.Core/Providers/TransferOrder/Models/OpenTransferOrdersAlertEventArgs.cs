/*
 * Carries the open transfer order count that OpenTransferOrdersAlertProvider reports whenever that
 * count changes.
 */
using System;

namespace OMS.Core.Providers.TransferOrder.Models
{
    public class OpenTransferOrdersAlertEventArgs : EventArgs
    {
        public OpenTransferOrdersAlertEventArgs(long count)
        {
            Count = count;
        }

        public long Count { get; }

        public bool NeedAlert { get; }
    }
}
