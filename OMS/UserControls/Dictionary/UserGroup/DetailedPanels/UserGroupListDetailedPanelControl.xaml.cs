/*
 * Detailed panel control derived from BaseChildControl; constructing it only loads its XAML markup
 * and adds no logic of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.UserGroup.DetailedPanels;
/// <:description>
/// Interaction logic for UserGroupListDetailedPanelControl.xaml
/// </:description>
public partial class UserGroupListDetailedPanelControl : BaseChildControl
{
    public UserGroupListDetailedPanelControl()
    {
        InitializeComponent();
    }
}
