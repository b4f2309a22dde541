using System.Windows.Controls;

namespace OMS.Controls.ComboBoxEx
{
    /// <summary>
    /// Custom <see cref="ComboBoxItem"/> that exposes the protected setter of <see cref="ComboBoxItem.IsHighlighted"/> so that it can be bound in XAML.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    public class ComboBoxItemEx : ComboBoxItem
    {
        /// <summary>
        /// Gets or sets a value indicating whether the item is visually highlighted as the keyboard focus target within the dropdown list.
        /// </summary>
        public new bool IsHighlighted
        {
            get => base.IsHighlighted;
            // The base setter is protected; this public wrapper is what lets a XAML binding write
            // the highlight state.
            set => base.IsHighlighted = value;
        }
    }
}
