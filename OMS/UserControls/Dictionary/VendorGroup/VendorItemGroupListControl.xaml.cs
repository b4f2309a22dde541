/*
 * Code-behind for a BaseChildControl list view whose content is declared in XAML.
 */
using OMS.Client.Data;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.VendorGroup
{
    public partial class VendorItemGroupListControl : BaseChildControl
    {
        public VendorItemGroupListControl()
        {
            // Builds the XAML elements.
            InitializeComponent();
        }
    }
}
