/*
 * Code-behind for an address-details tab whose only logic puts keyboard focus on one of two
 * dropdowns when the control loads. The choice follows the view model's address search field type.
 */
using OMS.ViewModels.Address;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Addresses
{
    /// <summary>
    /// Interaction logic for PosAddressDetailsTabControl.xaml
    /// </summary>
    public partial class PosAddressDetailsTabControl : UserControl
    {
        public PosAddressDetailsTabControl()
        {
            InitializeComponent();
            // Focus is set on Loaded and not in the constructor because the DataContext and visual
            // tree are only in place by then, and WPF's Focus has no effect on an element that is
            // not yet loaded.
            Loaded += OnLoaded;
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // If the DataContext is any other type or null, no dropdown gets focus.
            if(DataContext is OrderAddressEditViewModel vm)
            {
                // Example: with AddressLine1, Dropdown1 gets focus; with any other enum value,
                // Dropdown2 does.
                if(vm.GoogleAddressSearchFieldType == Shared.Common.Enums.GoogleAddressSearchFieldType.AddressLine1)
                    Dropdown1.Focus();
                else
                    Dropdown2.Focus();
            }
        }
    }
}
