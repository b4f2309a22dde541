/*
 * Child control whose OnLoaded handler moves keyboard focus into the search box, so typed or
 * scanned input goes there without a click.
 */
using OMS.View.Core.UserControls.Base;

using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Ship.Dialogs
{
    /// <summary>
    /// Interaction logic for ScanShippingBoxControl.xaml
    /// </summary>
    public partial class ScanShippingBoxControl : BaseChildControl
	{
		public ScanShippingBoxControl()
		{
			InitializeComponent();
		}

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SearchQueryTbx.Focus();
        }
    }
}
