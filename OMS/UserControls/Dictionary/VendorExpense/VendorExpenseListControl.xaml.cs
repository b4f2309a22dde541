using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.VendorExpense;
/// <:description>
/// Interaction logic for VendorExpenseListControl.xaml
/// </:description>
public partial class VendorExpenseListControl : BaseChildControl
{
    /// <summary>
    /// Code-behind only builds the tree declared in VendorExpenseListControl.xaml; any list
    /// behavior belongs to that markup.
    /// </summary>
    public VendorExpenseListControl()
    {
        InitializeComponent();
    }
}
