/*
 * A BaseChildControl subclass whose layout and behavior come from its XAML markup and base class;
 * it declares no members of its own.
 */
using System.Windows.Controls;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Locators;

namespace OMS.Measurements.UserControls
{
    public partial class ItemSelectorWindow : BaseChildControl
    {
        /// <summary>
        /// Code-behind only loads the XAML.
        /// </summary>
        public ItemSelectorWindow()
        {
            // Without this call the markup's content is never built, so the control would show
            // nothing.
            InitializeComponent();
        }
    }
}
