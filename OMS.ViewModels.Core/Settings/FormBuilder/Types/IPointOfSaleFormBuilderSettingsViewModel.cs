using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	/// <summary>
	/// Point-of-sale settings: whether prices appear on draft receipt and draft invoice PDFs, with
	/// one setting for each document.
	/// </summary>
	public interface IPointOfSaleFormBuilderSettingsViewModel
	{
		IFormBuilderSettingsItemViewModel PriceOnDraftReceiptPdf { get; set; }
		
		IFormBuilderSettingsItemViewModel PriceOnDraftInvoicePdf { get; set; }
		
		/// <summary>
		/// Await Initialize before GetModel or SetModel.
		/// </summary>
		Task Initialize();
		PointOfSaleFormBuilderSettingsModel GetModel();
		void SetModel(PointOfSaleFormBuilderSettingsModel model);
	}
}
