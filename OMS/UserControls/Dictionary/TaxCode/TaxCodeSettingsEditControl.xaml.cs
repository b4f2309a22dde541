/*
 * Partial code-behind whose constructor only loads the matching XAML layout.
 */
using OMS.Domain;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.TaxCode;

public partial class TaxCodeSettingsEditControl
{
    public TaxCodeSettingsEditControl()
    {
        InitializeComponent();
    }
}
