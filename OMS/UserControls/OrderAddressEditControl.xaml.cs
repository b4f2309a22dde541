/*
 * Child control code-behind whose constructor does nothing but load the XAML layout.
 */
using System.Windows.Controls;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls
{
    public partial class OrderAddressEditControl : BaseChildControl
    {

        public OrderAddressEditControl()
        {
            InitializeComponent();
        }
    }
}
