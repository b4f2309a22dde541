using OMS.Utils.Helpers;

namespace OMS.Utils
{
    /// <summary>
    /// Short notices shown to the user after an action (read by the payment screens).
    /// </summary>
    public static class GrowlNotifications
    {
        public static void Notify(string message)
        {
            new DialogHelper().ShowNotification(message);
        }
    }
}
