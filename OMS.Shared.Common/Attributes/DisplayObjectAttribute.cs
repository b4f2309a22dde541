using System;

namespace OMS.Shared.Common.Attributes
{
    /// <summary>
    /// Displays the value of property DisplayPropertyName instead of property that is decorrated with this attribute.
    /// This attribute is applicable onlu for datagrid controlls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DisplayObjectAttribute : Attribute
    {
        /// <summary>
        /// The name is a plain string, so renaming the target property breaks the link without a
        /// compile error.
        /// </summary>
        public DisplayObjectAttribute(string displayName)
        {
            DisplayPropertyName = displayName;
        }

        public string DisplayPropertyName { get; set; }
    }
}
