using System;
using OMS.Models.Shared.ShipOrder;

namespace OMS.ViewModels
{
    /// <summary>
    /// The notification texts of ship orders, with the arguments each order fills them with.
    /// </summary>
    public static class ShipOrderMessage
    {
        public static NotificationMessagePattern<ShipOrderShortInfoDto> GetNewShipOrderMessage(Func<ShipOrderShortInfoDto, object[]> getFormatArgs)
        {
            return new NotificationMessagePattern<ShipOrderShortInfoDto>("Ship Order {0} was created for {1}", getFormatArgs);
        }

        public static NotificationMessagePattern<ShipOrderShortInfoDto> GetReadyToShipOrderMessage(Func<ShipOrderShortInfoDto, object[]> getFormatArgs)
        {
            return new NotificationMessagePattern<ShipOrderShortInfoDto>("Ship Order {0} is Ready to Ship for {1}", getFormatArgs);
        }
    }

    /// <summary>
    /// A notification pattern and the arguments an order fills it with.
    /// </summary>
    public class NotificationMessagePattern<T>
    {
        public NotificationMessagePattern(string pattern, Func<T, object[]> getFormatArgs)
        {
            Pattern = pattern;
            GetFormatArgs = getFormatArgs;
        }

        public string Pattern { get; }

        public Func<T, object[]> GetFormatArgs { get; }
    }
}
