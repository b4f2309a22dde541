using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.CustomField;

/// <summary>
/// Interaction logic for CustomFieldEditWindow.xaml
/// </summary>
public partial class CustomFieldEditWindow : BaseChildControl
{
    public CustomFieldEditWindow()
    {
        InitializeComponent();
    }
}
