using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Workorder.Simple.Dialogs;
/// <summary>
/// Interaction logic for AssemblyJobDialog.xaml. Its view model, from the locator, loads the job
/// whose id its opener leaves under "Id" (none for a new job).
/// </summary>
public partial class AssemblyJobDialog : BaseDialogContent<long>
{
    public AssemblyJobDialog()
    {
        InitializeComponent();
    }
}
