using OMS.Utils.Settings;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// Reads the current user's stored defaults (keys in OMS.Services.UserDefaultKeys).
    /// </summary>
    public static class UserDefaultServiceHelper
    {
        public static string GetUserDefault(string key)
        {
            return DependencyLocatorBase.DependencyContainer.Resolve<UserSettings>().GetUserDefault(key);
        }
    }
}

namespace OMS.Services
{
    /// <summary>
    /// Keys of the user defaults read through UserDefaultServiceHelper.
    /// </summary>
    public static class UserDefaultKeys
    {
        public const string AssemblyWarehouse = nameof(AssemblyWarehouse);
    }
}
