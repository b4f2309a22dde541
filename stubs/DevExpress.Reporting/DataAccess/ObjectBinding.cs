// Stand-in for DevExpress.DataAccess.ObjectBinding (DevExpress is not served by any registry).
// Written from the callers in this repository: an ObjectDataSource holds a data object or a type and
// hands it on to whatever binds to it; the Highlighted* attributes only mark bindable rows.
using System.Collections;
using System.ComponentModel;

namespace DevExpress.DataAccess.ObjectBinding
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class HighlightedClassAttribute : Attribute
    {
        public HighlightedClassAttribute() { }
        public HighlightedClassAttribute(params string[] memberNames) { MemberNames = memberNames; }
        public string[] MemberNames { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Constructor, AllowMultiple = false, Inherited = true)]
    public sealed class HighlightedMemberAttribute : Attribute
    {
    }

    public class Parameter
    {
        public Parameter() { }
        public Parameter(string name, Type type, object value) { Name = name; Type = type; Value = value; }
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public class ObjectConstructorInfo
    {
        public ObjectConstructorInfo(params Parameter[] parameters) { Parameters = new List<Parameter>(parameters ?? Array.Empty<Parameter>()); }
        public List<Parameter> Parameters { get; }
    }

    /// <summary>Holds a data object (or the type of one) and hands it on to the report that binds it.</summary>
    public class ObjectDataSource : Component, IListSource
    {
        public ObjectDataSource() { }
        public ObjectDataSource(IContainer container) { container?.Add(this); }

        public string Name { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public ObjectConstructorInfo Constructor { get; set; }
        public List<Parameter> Parameters { get; } = new List<Parameter>();

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>When DataSource is a type, builds one with the constructor info (or the default one).</summary>
        public void Fill()
        {
            if (DataSource is Type type && !type.IsAbstract && !type.IsInterface)
            {
                var args = Constructor?.Parameters.Select(p => p.Value).ToArray() ?? Array.Empty<object>();
                DataSource = Activator.CreateInstance(type, args);
            }
        }

        bool IListSource.ContainsListCollection => false;

        IList IListSource.GetList()
        {
            var source = DataSource;
            if (source is Type) return new ArrayList();
            if (!string.IsNullOrEmpty(DataMember) && source != null)
                source = source.GetType().GetProperty(DataMember)?.GetValue(source);
            return source switch
            {
                null => new ArrayList(),
                IList list => list,
                IEnumerable e when source is not string => e.Cast<object>().ToList(),
                _ => new ArrayList { source },
            };
        }
    }
}
