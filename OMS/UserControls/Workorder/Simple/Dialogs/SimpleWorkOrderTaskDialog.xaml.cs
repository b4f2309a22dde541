/*
 * Dialog code-behind, with a SimpleWorkOrderTaskDto result, that passes the opening DTO to its
 * view model's InitByModel.
 */
using OMS.ViewModels.WorkOrder.Simple.Dialogs;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Workorder.Simple.Dialogs;

/// <summary>
/// Interaction logic for SimpleWorkOrderTaskDialog.xaml
/// </summary>
public partial class SimpleWorkOrderTaskDialog : BaseDialogContent<SimpleWorkOrderTaskDto>
{
    public SimpleWorkOrderTaskDialog()
    {
        InitializeComponent();
    }

    public override void Initialize(SimpleWorkOrderTaskDto param)
    {
        var viewModel = GetViewModel<SimpleWorkOrderTaskDialogViewModel>();

        viewModel.InitByModel(param);
    }

    public override System.Threading.Tasks.Task InitializeAsync(SimpleWorkOrderTaskDto param)
    {
        // Runs the synchronous path and returns a finished task, so the view model is filled
        // before any await resumes.
        Initialize(param);

        return System.Threading.Tasks.Task.CompletedTask;
    }
}
