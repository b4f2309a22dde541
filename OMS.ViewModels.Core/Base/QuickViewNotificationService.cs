using System;
using System.Threading.Tasks;
using OMS.Models.Shared.Hubs;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// Follows one document for a quick view: the order-updated pushes that the update-order hub
    /// puts on the messenger are passed to the subscribed handler when they name that document.
    /// A new subscription replaces the previous one, so a reused panel only hears its current
    /// document.
    /// </summary>
    public class QuickViewNotificationService
    {
        private readonly Messenger _messenger;
        private BusinessObjectType? _entityType;
        private long _entityId;
        private Func<OrderStateChangedEvent, Task> _handler;

        public QuickViewNotificationService(Messenger messenger)
        {
            _messenger = messenger;
        }

        public Task QuickViewSubscribeAsync(EntityName entityName, long entityId, Func<OrderStateChangedEvent, Task> handler)
        {
            Unsubscribe();
            _entityType = (BusinessObjectType)entityName;
            _entityId = entityId;
            _handler = handler;
            _messenger.Register<UpdateOrderHubModel>(EventMessageTypes.OrderHasBeenUpdatedOutside, OnOrderUpdated, this);
            return Task.CompletedTask;
        }

        public void Unsubscribe()
        {
            _messenger.Unregister(EventMessageTypes.OrderHasBeenUpdatedOutside, this);
            _entityType = null;
            _handler = null;
        }

        private async Task OnOrderUpdated(UpdateOrderHubModel model)
        {
            var handler = _handler;
            if (handler == null || model == null || model.OrderType != _entityType || model.OrderId != _entityId)
            {
                return;
            }

            await handler(new OrderStateChangedEvent { Id = model.OrderId, Action = model.Action });
        }
    }
}
