using System.Threading.Tasks;
using OMS.ViewModels.WorkOrder.AssemblyJob;
using OMS.View.Core.Controls.Dialog;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Locators;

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
        var viewModel = DependencyLocatorBase.Resolve<AssemblyJobEditViewModel>();

        // The id must be set before Initialize, which loads data for it; an id of 0 means a new
        // job, with nothing to load.
        viewModel.Id = param == 0 ? null : param;
        DataContext = viewModel;

        await viewModel.Initialize();
    }
}
