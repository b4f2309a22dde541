using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.ProductionRequest;
using OMS.ViewModels.AssemblyOrder.Edit;
using OMS.ViewModels.BoxLabel.Loading;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.PurchaseOrder.Edit;

namespace OMS.ViewModels.BoxLabel.Adapters
{
	/// <summary>
	/// Description: Converts receipt rows into shared box-label models and merges item master fields.
	/// </summary>
	public interface IItemReceiptBoxLabelAdapter
	{
		/// <summary>
		/// All three adapters return the same BoxLabelInputModel, so the box-label workflow stays
		/// independent of the source document.
		/// </summary>
		Task<BoxLabelInputModel> Build(
			IEnumerable<ItemReceiptItemViewModel> receiptItems,
			CancellationToken cancellationToken = default(CancellationToken));
	}

	/// <summary>
	/// Description: Builds a box-label input layout from PO lines with the parent PO number and item master data.
	/// </summary>
	public interface IPurchaseOrderBoxLabelAdapter
	{
		/// <summary>
		/// The PO number is passed in separately because the line view models do not supply it
		/// here.
		/// </summary>
		Task<BoxLabelInputModel> Build(
			IEnumerable<PurchaseOrderItemViewModel> orderItems,
			string purchaseOrderNumber,
			CancellationToken cancellationToken = default(CancellationToken));
	}
}
