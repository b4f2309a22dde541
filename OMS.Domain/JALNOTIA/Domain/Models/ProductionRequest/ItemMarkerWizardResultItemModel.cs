using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.Item.RelatedItem;

namespace OMS.Domain.Models.ProductionRequest
{
	/// <summary>
	/// One row of the item marker wizard result; Qty is nullable, so a row can carry no quantity at
	/// all.
	/// </summary>
	public class ItemMarkerWizardResultItemModel
	{
		public long? Id { get; set; }

		public decimal? Qty { get; set; }

		public bool IsDisabled { get; set; }

		public DimensionGroupModel OtherDimensionsGroup { get; set; }

		public IList<ItemRelatedItemDisplayDto> RelatedItems { get; set; }

		/// <summary>
		/// The barcode (EAN) of the item the row made.
		/// </summary>
		public string Code { get; set; }

		// What the wizard chose for the row: the marker and its entries, the adjustment and roll, and
		// the item, size, warehouse and colour it is cut for.
		public OMS.Models.Shared.Base.NameDto Marker { get; set; }
		public IList<OMS.Models.Shared.Base.NameDto> MarkerEntries { get; set; } = new List<OMS.Models.Shared.Base.NameDto>();
		public decimal? MarkerAdjustment { get; set; }
		public decimal? RollInput { get; set; }
		public OMS.Models.Shared.Item.SellingItem.SellingItemModel CurrentItem { get; set; }
		public OMS.Models.Shared.Base.NameDto CurrentMultiSize { get; set; }
		public OMS.Models.Shared.Base.NameDto CurrentWarehouse { get; set; }
		public OMS.Models.Shared.Base.NameDto SelectedColor { get; set; }
	}
}
