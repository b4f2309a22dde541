/*
 * Code-behind whose only work is loading its XAML markup via InitializeComponent.
 */
namespace OMS.UserControls.Items;

public partial class BulkAssignBrandsCategoriesToOrdersItemsControl
{
    public BulkAssignBrandsCategoriesToOrdersItemsControl()
    {
        InitializeComponent();
    }
}
