/*
 * Code-behind for a BaseChildControl whose only code loads its XAML layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer
{
    public partial class CustomerAccountVerification : BaseChildControl
    {
        public CustomerAccountVerification()
        {
            // Builds the visual tree declared in the paired XAML file.
            this.InitializeComponent();
        }
    }
}
