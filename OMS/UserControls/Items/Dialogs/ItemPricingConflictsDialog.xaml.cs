/*
 * Dialog content that refuses to close, whether by Escape or by the window, while its view model
 * reports a save in progress.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Item.Dialogs;
using System.ComponentModel;
using System.Windows;

namespace OMS.UserControls.Items.Dialogs
{
    public partial class ItemPricingConflictsDialog : BaseDialogContent<object>
    {
        public ItemPricingConflictsDialog()
        {
            InitializeComponent();
        }

		public override bool PreventCloseByEscape => IsSaving;

		public override void WindowClosing(object sender, CancelEventArgs e)
		{
            if(IsSaving)
			    e.Cancel = true;
		}

		/// <summary>
		/// Reads false when DataContext is null or another type, so closing is then allowed.
		/// </summary>
		private bool IsSaving => (DataContext as ItemPricingConflictsViewModel)?.IsSaving ?? false;
	}
}
