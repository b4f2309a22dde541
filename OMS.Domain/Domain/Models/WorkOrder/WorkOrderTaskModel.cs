/*
 * One task in a work order ticket's Tasks list, backed by either an item or a manual task.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ManualTask;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.WorkOrder
{
	public class WorkOrderTaskModel : IdModel
	{
		/// <summary>
		/// Prefers the item's name and falls back to the manual task's name; it is null when both
		/// are null.
		/// </summary>
		public string Name => Item?.Name ?? ManualTask?.Name;
		public ItemShortListItemDto ItemGroupItem { get; set; }
		public SellingItemModel Item { get; set; }
		public bool IsBillOfMaterials { get; set; }
		public bool IsOtherItem { get; set; }
		public ManualTaskDto ManualTask { get; set; }
		public UnitOfMeasureDto UnitOfMeasure { get; set; }
		public decimal? Qty { get; set; }
		public decimal? AvailableQty { get; set; }
		public decimal? OriginalQty { get; set; }
		public WorkOrderTaskStatus? Status { get; set; }
		public string Description { get; set; }
		public string UniqueSystemIdentificator { get; set; }
		public long? SaleOrderItemId { get; set; }
		public bool Checked { get; set; }
		public AllocationType AllocationType { get; set; }
		
		/// <summary>
		/// Picks by flags, not by which object is set. Bill-of-materials and other-item tasks give
		/// Item's name, and all others give the manual task's name. With IsOtherItem false and only
		/// Item set, it returns null even though Name returns the item's name.
		/// </summary>
		public override string ToString()
		{
			if (IsBillOfMaterials)
				return Item?.Name;
			
			return IsOtherItem ? Item?.Name : ManualTask?.Name;
		}
	}
}
