/*
 * BaseChildControl subclass; the constructor only calls InitializeComponent, which builds the
 * control from its paired XAML, and no other members are declared here.
 */
using System.Windows;
using System.Windows.Controls;

using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Domain;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Helpers;


namespace OMS.UserControls.Orders.OrderPaymentTerm
{
    /// <summary>
    /// Interaction logic for ApplyOrderPaymentTermsWindow.xaml
    /// </summary>
    public partial class ApplyOrderPaymentTermsWindow : BaseChildControl
    {
        public ApplyOrderPaymentTermsWindow()
        {
            InitializeComponent();
        }
    }
}
