using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// The values of a model's readable public properties taken when an edit starts, so the
    /// caller can ask afterwards whether named fields changed. Used in
    /// PurchaseOrderItemViewModel (<c>using (var oldValue = Model.EditModel())</c> ...
    /// <c>Model.IsEditFlag(oldValue, names)</c>).
    /// </summary>
    public sealed class ModelEditSnapshot : IDisposable
    {
        private Dictionary<string, object> _values;

        public ModelEditSnapshot(object model)
        {
            _values = model?.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.CanRead && x.GetIndexParameters().Length == 0)
                .ToDictionary(x => x.Name, x => x.GetValue(model)) ?? new Dictionary<string, object>();
        }

        public bool TryGetValue(string propertyName, out object value)
        {
            value = null;
            return _values != null && _values.TryGetValue(propertyName, out value);
        }

        public void Dispose()
        {
            _values = null;
        }
    }

    public static class ModelEditExtensions
    {
        /// <summary>
        /// Starts an edit: takes the current property values of the model.
        /// </summary>
        public static ModelEditSnapshot EditModel<T>(this T model) where T : class
        {
            return new ModelEditSnapshot(model);
        }

        /// <summary>
        /// True when any of the named properties differs from the value taken by EditModel.
        /// </summary>
        public static bool IsEditFlag<T>(this T model, ModelEditSnapshot oldValue, IEnumerable<string> propertyNames) where T : class
        {
            if (model == null || oldValue == null || propertyNames == null)
            {
                return false;
            }

            var type = model.GetType();
            foreach (var name in propertyNames)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !oldValue.TryGetValue(name, out var previous))
                {
                    continue;
                }

                if (!Equals(previous, property.GetValue(model)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
