using System.Windows;
using System.Windows.Controls;
using OMS.BusinessLogic.Orders;
using OMS.Core;
using OMS.Domain.Calendar.Domain;
using OMS.UserControls.Controls.CalendarPicker;
using OMS.UserControls.Controls.DateCalendar;
using OMS.UserControls.JobComment;
using OMS.UserControls.Orders.SaleOrder.Returns.Components;
using OMS.Utils.Extensions;
using OMS.View.Core.Common.Environment;
using OMS.View.Core.Common.Messaging;
using OMS.View.Domain;
using OMS.View.Localization;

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
