/*
 * Child control with a search box that receives keyboard focus in OnLoaded, so entry can start as
 * soon as the control appears.
 */
using OMS.View.Core.UserControls.Base;

using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Ship.Dialogs
{
    /// <summary>
    /// Interaction logic for ScanShippingItemsControl.xaml
    /// </summary>
    public partial class ScanShippingItemsControl : BaseChildControl
    {
        public ScanShippingItemsControl()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SearchQueryTbx.Focus();
        }
    }
}
