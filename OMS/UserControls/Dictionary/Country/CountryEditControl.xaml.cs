using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Country;

/// <summary>
/// Interaction logic for CountryEditControl.xaml
/// </summary>
public partial class CountryEditControl : BaseChildControl
{
    public CountryEditControl()
    {
        InitializeComponent();
    }
}
