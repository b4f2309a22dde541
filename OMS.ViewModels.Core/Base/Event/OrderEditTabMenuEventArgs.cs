/*
 * Event arguments carrying one OrderEditTabMenu value, fixed at construction and exposed read-only
 * to handlers.
 */
#region using

using System;
using OMS.ViewModels.Core.Base.Enums;

#endregion

namespace OMS.ViewModels.Core.Base.Event
{
    public class OrderEditTabMenuEventArgs : EventArgs
    {
        public OrderEditTabMenuEventArgs(OrderEditTabMenu orderEditTabMenu)
        {
            this.OrderEditTabMenu = orderEditTabMenu;
        }

        public OrderEditTabMenu OrderEditTabMenu { get; }
    }
}
