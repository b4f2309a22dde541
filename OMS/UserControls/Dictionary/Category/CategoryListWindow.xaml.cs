using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Category;

/// <summary>
/// Interaction logic for CategoryListWindow.xaml
/// </summary>
public partial class CategoryListWindow : BaseChildControl
{
    public CategoryListWindow()
    {
        InitializeComponent();
    }
}
