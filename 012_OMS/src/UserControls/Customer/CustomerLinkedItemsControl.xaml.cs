using System.Windows.Controls;

namespace OMS.UserControls.Customer;

public partial class CustomerLinkedItemsControl : UserControl
{
    /// <summary>
    /// Builds the tab content from XAML; the linked items list is its data context.
    /// </summary>
    public CustomerLinkedItemsControl()
    {
        InitializeComponent();
    }
}
