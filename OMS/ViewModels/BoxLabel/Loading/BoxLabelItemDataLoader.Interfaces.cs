/*
 * Two layers of item data loading for box labels: IBoxLabelItemDataLoader returns dictionaries
 * keyed by id for the adapters, and IBoxLabelItemDataSource returns raw DTO lists, one per query.
 * Each loader method takes an id list and an optional cancellation token, while the data source
 * methods take no token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.PurchaseOrderItem;
using OMS.ViewModels.AssemblyOrder.Edit;
using OMS.ViewModels.BoxLabel.Adapters;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.PurchaseOrder.Edit;

namespace OMS.ViewModels.BoxLabel.Loading
{
	/// <summary>
	/// Loads item read-model data needed by context-specific box-label adapters.
	/// </summary>
	public interface IBoxLabelItemDataLoader
	{
		/// <summary>
		/// Maps each requested item id to its BoxLabelItemMetadata.
		/// </summary>
		Task<IDictionary<long, BoxLabelItemMetadata>> Load(
			IList<long> itemIds,
			CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// Maps purchase order item ids to a purchase order number string.
		/// </summary>
		Task<IDictionary<long, string>> LoadPurchaseOrderNumbers(
			IList<long> purchaseOrderItemIds,
			CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// Maps item receipt item ids to assembly order item ids, with both key and value typed as
		/// long.
		/// </summary>
		Task<IDictionary<long, long>> LoadAssemblyOrderItemIds(
			IList<long> itemReceiptItemIds,
			CancellationToken cancellationToken = default(CancellationToken));
	}

	public interface IBoxLabelItemDataSource
	{
		Task<IList<SellingItemModel>> LoadItems(IList<long> itemIds);

		Task<IList<DynamicDictionaryInfoDto>> LoadDynamicDictionaryValues(IList<long> itemIds);

		Task<IList<ItemBarcodeDto>> LoadBarcodes(IList<long> itemIds);

		Task<IList<ItemParentNameDto>> LoadParentNames(IList<long> itemIds);

		Task<IList<PurchaseOrderNumberByItemDto>> LoadPurchaseOrderNumbers(IList<long> purchaseOrderItemIds);

		Task<IList<ItemReceiptAssemblyOrderItemDto>> LoadAssemblyOrderItemIds(IList<long> itemReceiptItemIds);
	}
}
