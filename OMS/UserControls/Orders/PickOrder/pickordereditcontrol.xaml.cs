/*
 * BaseChildControl subclass whose only code is a constructor; InitializeComponent there loads the
 * paired XAML, which builds the control's element tree.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using System.Linq.Expressions;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.PickOrder
{
    /// <summary>
    /// Interaction logic for PickOrderEditControl.xaml
    /// </summary>
    public partial class PickOrderEditControl : BaseChildControl
    {
        public PickOrderEditControl()
        {
            InitializeComponent();
        }
    }
}
