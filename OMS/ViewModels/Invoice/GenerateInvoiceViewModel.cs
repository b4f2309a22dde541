/*
 * Backs the dialog where the user picks an invoice creation type and hands that choice back to
 * whoever opened it. The view binds CreationType, and the Save command stores the result in the
 * shared view params and closes the window. The consignment list clears "InputParameter" before
 * opening this dialog and reads it afterwards, so a window closed without Save leaves no result
 * there.
 */
using OMS.Core.Providers;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Invoice;
using OMS.Navigation;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Invoice
{
	public class GenerateInvoiceViewModel : BaseViewModel
	{
		private readonly ViewParams _viewParams;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly CompanySettingsProvider _companySettingsProvider;
		/// <summary>
		/// Starts at the enum's default value until the view sets CreationType.
		/// </summary>
		private GenerateInvoiceCreationType _creationType;

		public GenerateInvoiceViewModel(NavigationManager navigationManager,
			Messenger messenger,
			ViewParams viewParams, CompanySettingsProvider companySettingsProvider, NavigationExplorer navigationExplorer)
			: base(navigationManager, messenger, viewParams)
		{
			_companySettingsProvider = companySettingsProvider;
			_navigationExplorer = navigationExplorer;
			_viewParams = viewParams;
		}

		/// <summary>
		/// The command parameter is the dialog's own control, which Save closes.
		/// </summary>
		public DelegateCommand SaveCommand => GetCommand<BaseChildControl>(() => SaveCommand, Save);
		public GenerateInvoiceCreationType CreationType { get => _creationType; set { _creationType = value; RaisePropertyChanged(() => CreationType); } }

		/// <summary>
		/// The choice is handed back through the shared view params under "InputParameter" before
		/// the window closes; the caller reads GenerateInvoice there, so it has to be set to true.
		/// </summary>
		private void Save(BaseChildControl window)
		{
			_viewParams["InputParameter"] = new GenerateInvoiceDialogResultModel { GenerateInvoice = true, GenerateInvoiceCreationType = CreationType };
			// Null is passed as the window result, so the choice reaches the caller only through
			// the view params.
			_navigationExplorer.CloseWindow(window, null);
		}
	}
}
