/*
 * Hosts the device payment dialog. The constructor resolves its view model, and either initialize
 * method subscribes a Loaded handler that passes the input model to the view model's Process.
 * Closing the window cancels the running terminal operation and reports a user-cancelled result.
 * Escape cannot close it.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using OMS.Managers.DevicePayment.Models;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Locators;

namespace OMS.Managers.DevicePayment.Dialog
{
	public partial class DevicePaymentDialogContent : BaseDialogContent<DevicePaymentInputModel>
	{
		public DevicePaymentDialogContent()
		{
			InitializeComponent();
			DataContext = DependencyLocatorBase.Initialize<DevicePaymentDialogViewModel>();
		}

		public override bool PreventCloseByEscape => true;

		public override void Initialize(DevicePaymentInputModel param)
		{
			Init(param);
		}

		public override Task InitializeAsync(DevicePaymentInputModel param)
		{
			Init(param);
			return Task.CompletedTask;
		}

		public override void WindowClosing(object sender, CancelEventArgs e)
		{
			(DataContext as DevicePaymentDialogViewModel)?.CancelOperation(this, false);
			// The cancel above is asked not to set a result, so the container receives this
			// UserCanceled result instead.
			DialogContainer.SetResult(new MerchantOperationResult
			{
				UserCanceled = true
			});
		}

		private void Init(DevicePaymentInputModel param)
		{
			// Processing starts only once the view is loaded and has its view model. A failure in
			// processing completes the dialog with an empty result.
			Loaded += async (sender, args) =>
			{
				var viewModel = DataContext as DevicePaymentDialogViewModel;
				// With any other DataContext the handler does nothing and no result is set.
				if (viewModel == null)
				{
					return;
				}
				try
				{
					await viewModel.Process(this, param);
				}
				catch
				{
					DialogContainer.SetResult(new MerchantOperationResult());
				}
			};
		}
	}
}
