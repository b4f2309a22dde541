/*
 * BaseChildControl subclass that declares nothing but a constructor, whose InitializeComponent
 * call creates the element tree described in the paired XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Domain;
using OMS.Managers;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.PickOrder;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.PickOrder
{
    /// <summary>
    /// Interaction logic for PickOrderListControl.xaml
    /// </summary>
    public partial class PickOrderListControl : BaseChildControl
    {
        public PickOrderListControl()
        {
            InitializeComponent();
        }
    }
}
