/*
 * Code-behind for a list view derived from BaseChildControl, with no logic beyond loading the
 * layout declared in XAML.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.ShippingInstruction;
/// <:description>
/// Interaction logic for ShippingInstructionListControl.xaml
/// </:description>
public partial class ShippingInstructionListControl : BaseChildControl
{
    public ShippingInstructionListControl()
    {
        InitializeComponent();
    }
}
