using System.Windows;

namespace OMS.View.Core
{
    /// <summary>
    /// Looks up resources (styles, templates) of the running application by key, for code that
    /// builds controls such as grid columns at run time.
    /// </summary>
    public static class ResourceDictionaryResolver
    {
        /// <summary>
        /// Returns the application resource with the given key, or null when there is none or it is
        /// of another type.
        /// </summary>
        public static T GetStyleByKey<T>(string key) where T : class
        {
            return Application.Current?.TryFindResource(key) as T;
        }
    }
}
