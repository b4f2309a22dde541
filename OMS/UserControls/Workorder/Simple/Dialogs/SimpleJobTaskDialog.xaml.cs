using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.WorkOrder.Simple.Dialogs;

namespace OMS.UserControls.Workorder.Simple.Dialogs;

/// <summary>
/// Interaction logic for SimpleJobTaskDialog.xaml
/// </summary>
public partial class SimpleJobTaskDialog : BaseDialogContent<SimpleJobTaskDialogParameters>
{
    public SimpleJobTaskDialog()
    {
        InitializeComponent();
        DataContext = DependencyLocatorBase.DependencyContainer.Resolve<SimpleJobTaskDialogViewModel>();
    }

    /// <summary>
    /// Passes the task's values to the dialog's view model.
    /// </summary>
    public override void Initialize(SimpleJobTaskDialogParameters param)
    {
        GetViewModel<SimpleJobTaskDialogViewModel>().Init(param);
    }

    public override System.Threading.Tasks.Task InitializeAsync(SimpleJobTaskDialogParameters param)
    {
        Initialize(param);

        return System.Threading.Tasks.Task.CompletedTask;
    }
}
