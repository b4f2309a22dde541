/*
 * Constructor calls InitializeComponent to load XAML; other behaviour comes from BaseChildControl.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.VendorCredit;

public partial class VendorCreditListControl : BaseChildControl
{
    public VendorCreditListControl()
    {
        InitializeComponent();
    }
}
