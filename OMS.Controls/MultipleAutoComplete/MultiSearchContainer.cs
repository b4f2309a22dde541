/*
 * Wraps one list item for searching; Properties reads the item's value at Parent.NamePath by
 * reflection on every access.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Utils.Extensions;

namespace OMS.Controls.MultipleAutoComplete
{
    public class MultiSearchContainer
    {
        public MultiSearchContainer(object item, IMultiControl parent)
        {
            Item = item;
            Parent = parent;
        }

        public string[] Properties => GetByProperties();

        public object Item { get;}

        public IMultiControl Parent { get; set; }

        private string[] GetByProperties()
        {
            IList<string> properties = new List<string>();

            // The result has at most one entry and is empty when the item or the value is null.
            if (Item == null) return properties.ToArray();

            var value = Item.GetType().GetProperty(Parent.NamePath)?.GetValue(Item);
            if (value != null) properties.Add(value.ToString());

            return properties.ToArray();
        }
    }
}
