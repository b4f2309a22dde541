/*
 * Code-behind that does nothing beyond loading its XAML layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items;

public partial class GroupItemsControl : UserControl
{
    public GroupItemsControl()
    {
        InitializeComponent();
    }
}
