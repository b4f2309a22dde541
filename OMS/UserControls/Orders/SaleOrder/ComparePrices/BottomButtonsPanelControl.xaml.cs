using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.Extensions;
using OMS.Controls;

namespace OMS.UserControls.Orders.SaleOrder.ComparePrices
{
    /// <summary>
    ///     Логика взаимодействия для BottomButtonsPanelControl.xaml
    /// </summary>
    public partial class BottomButtonsPanelControl : UserControl
    {
        /// <summary>
        /// Bottom buttons panel for price comparison, defined in XAML.
        /// </summary>
        public BottomButtonsPanelControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Save, Save and open Outlook and Cancel close only the compare prices panel they sit in, not the sale order's
        /// window around it.
        /// </summary>
        private void ClosePanel(object sender, RoutedEventArgs e)
        {
            VisualTreeHelperExtensions.GetParent<TemplateDetailedPanelControl>(this)?.SetCurrentValue(TemplateDetailedPanelControl.ShowPanelProperty, false);
        }
    }
}
