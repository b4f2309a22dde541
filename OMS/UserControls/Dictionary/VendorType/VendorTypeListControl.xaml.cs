/*
 * Code-behind for a BaseChildControl list view; its content is declared in XAML.
 */
using OMS.Client.Data;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.VendorType
{
    public partial class VendorTypeListControl : BaseChildControl
    {
        public VendorTypeListControl()
        {
            // Loads the generated markup.
            InitializeComponent();
        }
    }
}
