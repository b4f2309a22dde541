using System.Linq;

namespace OMS.Attributes
{
    /// <summary>
    /// Texts of the rules in this namespace.
    /// </summary>
    internal static class RuleMessages
    {
        /// <summary>
        /// The "'{0}' is not a valid ... property ({n})" texts: {0} is the property name, the
        /// bracketed index (3 or 4, depending on the text) the model's type.
        /// </summary>
        public static string InvalidProperty(string format, string propertyName, object model)
        {
            var args = Enumerable.Repeat<object>(model?.GetType().Name, 5).ToArray();
            args[0] = propertyName;
            return string.Format(format ?? string.Empty, args);
        }
    }
}
