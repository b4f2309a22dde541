using System.Windows;
using System.Windows.Controls;
using OMS.Core;
using OMS.Utils.Extensions;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel
{
    /// <summary>
    /// Interaction logic for SaleOrderProfitAndLossDetailedPanelEstimateLaborControl.xaml
    /// </summary>
    public partial class SaleOrderProfitAndLossDetailedPanelEstimateLaborControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaleOrderProfitAndLossDetailedPanelEstimateLaborControl"/> class.
        /// </summary>
        public SaleOrderProfitAndLossDetailedPanelEstimateLaborControl()
        {
            // Only loads the XAML for the estimated labor section.
            InitializeComponent();
        }
    }
}
