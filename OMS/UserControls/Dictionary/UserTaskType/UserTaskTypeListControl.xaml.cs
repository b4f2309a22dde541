using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.UserTaskType;
/// <:description>
/// Interaction logic for UserTaskTypeListControl.xaml
/// </:description>
public partial class UserTaskTypeListControl : BaseChildControl
{
    /// <summary>
    /// Builds the tree declared in UserTaskTypeListControl.xaml; no other setup happens here.
    /// </summary>
    public UserTaskTypeListControl()
    {
        InitializeComponent();
    }
}
