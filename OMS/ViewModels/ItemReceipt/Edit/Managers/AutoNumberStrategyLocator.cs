using System.Threading.Tasks;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.ItemReceipt.Edit.Managers
{
    /// <summary>
    /// Gives a new document its number.
    /// </summary>
    public interface IAutoNumberStrategy
    {
        string GetNumber();
    }

    /// <summary>
    /// The number strategy of each kind of document: a new number asked of the server's number
    /// generation for vendor documents (no vendor chosen yet).
    /// </summary>
    public static class AutoNumberStrategyLocator
    {
        public static IAutoNumberStrategy For(BusinessObjectType type)
        {
            return new ServerAutoNumberStrategy(type);
        }

        private class ServerAutoNumberStrategy : IAutoNumberStrategy
        {
            private readonly BusinessObjectType _type;

            public ServerAutoNumberStrategy(BusinessObjectType type)
            {
                _type = type;
            }

            /// <summary>
            /// Waits for the server's answer; the call runs off the caller's thread so that a
            /// caller on the UI thread cannot block it.
            /// </summary>
            public string GetNumber()
            {
                var vendorService = DependencyContainer.Resolve<VendorService>();
                return Task.Run(() => vendorService.GenerateNumber(_type, BusinessObjectState.New, null, null)).GetAwaiter().GetResult();
            }
        }
    }
}
