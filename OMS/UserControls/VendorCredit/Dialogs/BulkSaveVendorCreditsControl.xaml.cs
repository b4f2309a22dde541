/*
 * BaseChildControl subclass; InitializeComponent loads its XAML, and no further members are
 * defined.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.VendorCredit.Dialogs;

public partial class BulkSaveVendorCreditsControl : BaseChildControl
{

    public BulkSaveVendorCreditsControl()
    {
        InitializeComponent();
    }
}
