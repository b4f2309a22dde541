/*
 * Extends BaseChildControl and only builds its XAML-declared content when constructed.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.VendorCredit;

public partial class VendorCreditEditWindow : BaseChildControl
{
    public VendorCreditEditWindow()
    {
        InitializeComponent();
    }
}
