/*
 * Code-behind for a BaseChildControl list view declared in XAML.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;
using OMS.Client.Data;

namespace OMS.UserControls.Dictionary.Zone
{
    public partial class ZoneListControl : BaseChildControl
    {
        public ZoneListControl()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
