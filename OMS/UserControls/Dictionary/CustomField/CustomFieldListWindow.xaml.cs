using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.CustomField;

/// <summary>
/// Interaction logic for CustomFieldListWindow.xaml
/// </summary>
public partial class CustomFieldListWindow : BaseChildControl
{
    public CustomFieldListWindow()
    {
        InitializeComponent();
    }
}
