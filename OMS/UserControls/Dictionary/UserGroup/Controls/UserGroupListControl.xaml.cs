using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.UserGroup.Controls;
/// <:description>
/// Interaction logic for UserGroupListControl.xaml
/// </:description>
public partial class UserGroupListControl : UserControl
{
    /// <summary>
    /// Derives from plain UserControl, not BaseChildControl, so none of that base class's behavior
    /// applies.
    /// </summary>
    public UserGroupListControl()
    {
        InitializeComponent();
    }
}
