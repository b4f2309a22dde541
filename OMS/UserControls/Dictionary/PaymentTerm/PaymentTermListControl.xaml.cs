using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.PaymentTerm;

///<summary>
/// Represents a List of PaymentTerm
///</summary>
public partial class PaymentTermListControl
{
    /// <summary>
    /// Built from its XAML; this code-behind adds no logic.
    /// </summary>
    public PaymentTermListControl()
    {
        InitializeComponent();
    }
}
