/*
 * UserControl whose only code is a constructor calling InitializeComponent, which loads the paired
 * XAML and connects any elements named in it to generated fields.
 */
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Utils;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Helpers;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static System.Linq.Queryable;
using OMS.ViewModels.PickOrder;


namespace OMS.UserControls.Orders.PickOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for PickOrderQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class PickOrderQuickViewDetailedPanel : UserControl
    {
        public PickOrderQuickViewDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
