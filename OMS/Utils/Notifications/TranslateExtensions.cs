namespace OMS.Utils
{
    /// <summary>
    /// Looks texts up by their resource key.
    /// </summary>
    public static class TranslateExtensions
    {
        /// <summary>
        /// Text of the resource entry with this key; the key itself when no entry has that name.
        /// </summary>
        public static string Translate(this string key)
        {
            return OMS.Resources.Dictionary.ResourceManager.GetString(key) ?? key;
        }
    }
}
