/*
 * Lets any object expose one event whose arguments derive from EventArgs.
 */
using System;

namespace OMS.Shared.Common.Weak;

public interface IEventSource<T> 
    where T : EventArgs
{
    event EventHandler<T> Event;
}
