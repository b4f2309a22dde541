// Stand-in for DevExpress.XtraReports.ReportInitializer (DevExpress is not served by any registry); written
// from the callers. The real one reads a saved layout resource (.repx/.vsrepx) of the report's assembly; no
// such layout exists in this repository, so each named control, data source, style and calculated field is
// made once, given its name and handed back (the same object for the same name). Controls are not placed
// into bands because the layout that would say where is absent.
using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports
{
    public class ReportInitializer
    {
        private readonly Dictionary<string, object> _made = new Dictionary<string, object>();

        public ReportInitializer(XtraReport report, string resourceName)
        {
            Report = report;
            ResourceName = resourceName;
        }

        public XtraReport Report { get; }
        public string ResourceName { get; }

        private T Make<T>(string name, Func<T> create) where T : class
        {
            if (_made.TryGetValue(name, out var existing) && existing is T same) return same;
            var made = create();
            _made[name] = made;
            return made;
        }

        public T GetControl<T>(string name) where T : XRControl, new()
        {
            return Make(name, () =>
            {
                var control = new T { Name = name };
                if (control is Band band && control is not SubBand) Report.Bands.Add(band);
                return control;
            });
        }

        public T GetDataSource<T>(string name) where T : class, new()
        {
            return Make(name, () =>
            {
                var source = new T();
                source.GetType().GetProperty("Name")?.SetValue(source, name);
                if (source is IComponent component) Report.ComponentStorage.Add(component);
                return source;
            });
        }

        public CalculatedField GetCalculatedField(string name)
        {
            return Make(name, () =>
            {
                var field = new CalculatedField { Name = name };
                Report.CalculatedFields.Add(field);
                return field;
            });
        }

        public XRControlStyle GetStyle(string name)
        {
            return Make(name, () =>
            {
                var style = new XRControlStyle { Name = name };
                Report.StyleSheet.Add(style);
                return style;
            });
        }

        public Parameters.Parameter GetParameter(string name)
        {
            return Make(name, () =>
            {
                var parameter = new Parameters.Parameter { Name = name };
                Report.Parameters.Add(parameter);
                return parameter;
            });
        }

        /// <summary>Strings of the layout resource; there is none, so the key comes back.</summary>
        public string GetString(string name) => name;
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter : Component
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public Type Type { get; set; } = typeof(string);
        public object Value { get; set; }
        public bool Visible { get; set; } = true;
        public bool MultiValue { get; set; }
        public bool AllowNull { get; set; }
    }

    public class ParameterCollection : System.Collections.ObjectModel.Collection<Parameter>
    {
        public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);
        public void AddRange(IEnumerable<Parameter> parameters) { foreach (var p in parameters) Add(p); }
    }
}

namespace DevExpress.XtraReports.Expressions
{
    /// <summary>Names of the events an expression binding can be attached to.</summary>
    public static class ExpressionBindingEventNames
    {
        public const string BeforePrint = "BeforePrint";
        public const string PrintOnPage = "PrintOnPage";
    }
}
