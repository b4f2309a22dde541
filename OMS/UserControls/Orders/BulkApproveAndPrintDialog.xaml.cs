/*
 * Dialog content that focuses the save button once loaded and lets the Enter key run the bulk
 * approve-and-print view model's save command.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows.Input;
using OMS.ViewModels;

namespace OMS.UserControls.Orders;

/// <summary>
/// Interaction logic for BulkApproveAndPrintDialog.xaml
/// </summary>
public partial class BulkApproveAndPrintDialog : BaseDialogContent<object>
{
	public BulkApproveAndPrintDialog() : base()
	{
		InitializeComponent();
        Init();
		Loaded += (s, e) => SaveBtn.Focus();
	}

	private void Init()
	{
        this.PreviewKeyDown += OnPreviewKeyDown;
    }

	private void OnPreviewKeyDown(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.Enter)
		{
			// Enter is swallowed even when no matching view model or command exists, so child
			// controls never receive it.
			e.Handled = true;
			if (this.DataContext is BulkApproveAndPrintDialogViewModel viewModel)
			{
				viewModel.SaveDialogCommand?.Execute(this);
			}
		}
	}
}
