/*
 * Makes one element a drop target by setting AllowDrop and subscribing each consumer's handlers to
 * the element's drag events. The events are chosen per consumer from its DataConsumerActions
 * flags, so several consumers can share one target. Each consumer receives every event it asked
 * for. No subscription is removed here.
 */
using OMS.DragDropFramework.Base.Interfaces;
using OMS.DragDropFramework.Enums;
using System.Collections.Generic;
using System.Windows;

namespace OMS.DragDropFramework
{
    /// <summary>
    /// Makes the element a drop target and routes its drop events to each consumer, for the events the
    /// consumer asks for.
    /// </summary>
    public class DropManager
    {
        public DropManager(UIElement dropTarget, IEnumerable<IDataConsumer> dataConsumers)
        {
            // With a null target dataConsumers is not read at all.
            if (dropTarget == null)
            {
                return;
            }

            // Without AllowDrop the element raises none of the drag events below.
            dropTarget.AllowDrop = true;

            foreach (var consumer in dataConsumers)
            {
                if ((consumer.DataConsumerActions & DataConsumerActions.DragEnter) != 0)
                {
                    dropTarget.DragEnter += consumer.DropTarget_DragEnter;
                }

                if ((consumer.DataConsumerActions & DataConsumerActions.DragOver) != 0)
                {
                    dropTarget.DragOver += consumer.DropTarget_DragOver;
                }

                if ((consumer.DataConsumerActions & DataConsumerActions.Drop) != 0)
                {
                    dropTarget.Drop += consumer.DropTarget_Drop;
                }

                if ((consumer.DataConsumerActions & DataConsumerActions.DragLeave) != 0)
                {
                    dropTarget.DragLeave += consumer.DropTarget_DragLeave;
                }
            }
        }
    }
}
