using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using OMS.BusinessLogic.Product.Services;
using OMS.Core;
using OMS.QBO.Server.Services.Product;
using OMS.UserControls.Product;
using OMS.View.Core.Common.Messaging;
using OMS.View.Localization;
using EVBEDEX.Domain.Enums.Layout;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel
{
    /// <summary>
    /// Interaction logic for SaleOrderProfitAndLossDetailedPanelSalePriceControl.xaml
    /// </summary>
    public partial class SaleOrderProfitAndLossDetailedPanelSalePriceControl : UserControl
    {
        #region Constructors

        public SaleOrderProfitAndLossDetailedPanelSalePriceControl()
        {
            // Only loads the XAML for the sale price section.
            InitializeComponent();
        }

        #endregion
    }
}
