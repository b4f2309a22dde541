using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Category;

/// <summary>
/// Interaction logic for CategoryEditControl.xaml
/// </summary>
public partial class CategoryEditControl : BaseChildControl
{
    public CategoryEditControl()
    {
        InitializeComponent();
    }
}
