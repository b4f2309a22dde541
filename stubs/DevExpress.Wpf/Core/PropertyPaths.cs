// Part of the DevExpress WPF stand-in (not served by any registry): reads the property path that a grid column's
// FieldName or a scheduler mapping names ("Customer.Name") on an object, the most derived property of a name first.
using System.Reflection;

namespace DevExpress.Xpf.Core.Native
{
    internal static class PropertyPaths
    {
        /// <summary>The value at the path; null where the path is empty or a step is null or missing.</summary>
        public static object Read(object source, string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (var step in path.Split('.'))
                source = source == null ? null : Find(source.GetType(), step)?.GetValue(source);
            return source;
        }

        /// <summary>Whether the path's last property has a public setter; true where a step cannot be read here.</summary>
        public static bool CanWrite(object source, string path)
        {
            var steps = path.Split('.');
            for (var i = 0; source != null && i < steps.Length; i++)
            {
                var property = Find(source.GetType(), steps[i]);
                if (property == null) return true;
                if (i == steps.Length - 1) return property.SetMethod?.IsPublic == true;
                source = property.GetValue(source);
            }
            return true;
        }

        private static PropertyInfo Find(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (property != null) return property;
            }
            return null;
        }
    }
}
