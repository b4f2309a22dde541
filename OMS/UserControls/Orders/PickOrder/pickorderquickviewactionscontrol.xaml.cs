/*
 * UserControl with only a constructor, which runs InitializeComponent to load the control's
 * content from its XAML markup.
 */
using System.Windows.Controls;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.UserControls.Dialogs;
using OMS.ViewModels.PickOrder;

namespace OMS.UserControls.Orders.PickOrder
{
    /// <summary>
    /// Interaction logic for PickOrderQuickViewActionsControl.xaml
    /// </summary>
    public partial class PickOrderQuickViewActionsControl : UserControl
    {
        public PickOrderQuickViewActionsControl()
        {
            InitializeComponent();
        }
    }
}
