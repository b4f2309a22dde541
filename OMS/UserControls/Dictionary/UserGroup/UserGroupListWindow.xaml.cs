using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.UserGroup;
/// <:description>
/// Interaction logic for UserGroupListWindow.xaml
/// </:description>
public partial class UserGroupListWindow: BaseChildControl
{
    /// <summary>
    /// Despite its name, this derives from BaseChildControl; InitializeComponent builds its markup.
    /// </summary>
    public UserGroupListWindow()
    {
        InitializeComponent();
    }
}
