using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Country;

/// <summary>
/// Interaction logic for CountryListControl.xaml
/// </summary>
public partial class CountryListControl : BaseChildControl
{
    public CountryListControl()
    {
        InitializeComponent();
    }
}
