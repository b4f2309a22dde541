using System.Threading.Tasks;
using OMS.ViewModels.WorkOrder.AssemblyJob;
using OMS.View.Core.Controls.Dialog;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Workorder.Simple.Dialogs;
/// <summary>
/// Interaction logic for AssemblyJobDialog.xaml
/// </summary>
public partial class AssemblyJobDialog : BaseDialogContent<long>
{
    public AssemblyJobDialog()
    {
        InitializeComponent();
    }

    public override async Task InitializeAsync(long param)
    {
        // An id of 0 means there is no existing job to load, so the view model is left
        // uninitialised.
        if (param == 0)
        {
            return;
        }

        var viewModel = GetViewModel<AssemblyJobEditViewModel>();

        // The id must be set before Initialize, which loads data for it.
        viewModel.Id = param;

        await viewModel.Initialize();
    }
}
