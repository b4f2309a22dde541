using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.TaxCode;
/// <:description>
/// Interaction logic for TaxCodeEditControl.xaml
/// </:description>
public partial class TaxCodeEditControl : BaseChildControl
{
    /// <summary>
    /// Builds the tree declared in TaxCodeEditControl.xaml; no RoleAccess attribute is applied
    /// here.
    /// </summary>
    public TaxCodeEditControl()
    {
        InitializeComponent();
    }
}
