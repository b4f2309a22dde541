/*
 * Routed event arguments for a closing event, with a Cancel flag that handlers can set and that
 * starts false.
 */
using System.Windows;


namespace OMS.View.Core.MDI.Event
{
    public class ClosingEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }

        public ClosingEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }
    }
}
