using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Payments;

/// <summary>
/// Interaction logic for MerchantPaymentControl.xaml
/// </summary>
public partial class MerchantPaymentControl : BaseChildControl
{
    /// <summary>
    /// InitializeComponent must run first; XAML-named elements are null before it.
    /// </summary>
    public MerchantPaymentControl()
    {
        InitializeComponent();
    }
}
