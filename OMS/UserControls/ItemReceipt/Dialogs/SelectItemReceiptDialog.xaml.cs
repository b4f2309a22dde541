/*
 * Dialog content that hands its typed input to a view model: the synchronous and asynchronous
 * initializers both route the parameter into SelectItemReceiptDialogViewModel.InitByModel.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models;
using System.Threading.Tasks;

namespace OMS.UserControls.ItemReceipt.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectItemReceiptDialog.xaml
    /// </summary>
    public partial class SelectItemReceiptDialog : BaseDialogContent<SelectItemReceiptInputParam>
    {
        public SelectItemReceiptDialog()
        {
            InitializeComponent();
        }

        public override void Initialize(SelectItemReceiptInputParam param)
        {
            // The null-conditional call silently skips initialization when GetViewModel returns
            // null.
            this.GetViewModel<SelectItemReceiptDialogViewModel>()?.InitByModel(param);
        }

        public override Task InitializeAsync(SelectItemReceiptInputParam param)
        {
            // The view model is filled synchronously before the base task is requested, so it is
            // ready before any base async work begins.
            this.Initialize(param);
            return base.InitializeAsync(param);
        }
    }
}
