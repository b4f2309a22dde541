using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Notification;

namespace OMS.UserControls.Notification;

/// <summary>
/// Interaction logic for NotificationListControl.xaml
/// </summary>
public partial class NotificationListControl : BaseChildControl
{
    /// <summary>
    /// Only loads its XAML and takes its view model from the shared container.
    /// </summary>
    public NotificationListControl()
    {
        InitializeComponent();
        // The container must already be initialized when this control is created; Initialize starts
        // the list's load.
        DataContext = DependencyLocatorBase.Initialize<NotificationListViewModel>();
    }
}
