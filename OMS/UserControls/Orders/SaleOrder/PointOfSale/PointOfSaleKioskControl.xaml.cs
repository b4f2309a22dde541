/*
 * Kiosk layout whose State dependency property picks between a wide Style layout and a narrow
 * Window layout by resizing the cart and both secondary list boxes. It also rejects non-digit text
 * input.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Domain.Enums;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale
{
    public partial class PointOfSaleKioskControl : UserControl
    {
        // Using a DependencyProperty as the backing store for State.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof(ControlState), typeof(PointOfSaleKioskControl),
                new PropertyMetadata(ControlState.Style));

        public PointOfSaleKioskControl()
        {
            InitializeComponent();
        }

        public ControlState State
        {
            get => (ControlState)GetValue(StateProperty);
            // The setter goes through CheckControlState, but WPF bindings and styles call SetValue
            // directly and skip this wrapper. Widths therefore change only when State is assigned
            // in code.
            set => CheckControlState(value);
        }

        private void CheckControlState(ControlState value)
        {
            // Leaves widths untouched when the state is unchanged.
            if (State == value)
                return;

            SetValue(StateProperty, value);

            // Window narrows the cart from 488 to 364 and each secondary list box from 242 to 172.
            if (State == ControlState.Window)
            {
                Cart.Width = 364;
                ItemClassesWithCategoriesSecondaryListBox.Width = ItemClassesSecondaryListBox.Width = 172;
            }
            else
            {
                Cart.Width = 488;
                ItemClassesWithCategoriesSecondaryListBox.Width = ItemClassesSecondaryListBox.Width = 242;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digits, and setting Handled rejects the input:
            // "a" is refused, "7" passes.
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
