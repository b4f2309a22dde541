/*
 * Dialog content that receives a QuickAssemblyResultDialogInputModel and passes its Result and
 * AdditionalMessage to the view model returned by GetViewModel.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.WorkOrder.ProductionLine.Dialogs;
using System.Threading.Tasks;

namespace OMS.UserControls.Workorder.ProductionLine.Dialogs
{
    /// <summary>
    /// Interaction logic for QuickAssemblyResultDialog.xaml
    /// </summary>
    public partial class QuickAssemblyResultDialog : BaseDialogContent<QuickAssemblyResultDialogInputModel>
    {
        public QuickAssemblyResultDialog()
        {
            InitializeComponent();
        }

        public override Task InitializeAsync(QuickAssemblyResultDialogInputModel param)
        {
            var dataContext = GetViewModel<QuickAssemblyResultDialogViewModel>();
            // When no view model of this type is returned, the input is skipped without error.
            dataContext?.SetData(param.Result, param.AdditionalMessage);

            // No asynchronous work is done, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
