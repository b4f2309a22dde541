using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.PickOrder.Edit;

public partial class PickOrderItemViewModel
{
	/// <summary>
	/// The scanned quantity converted to the item's base unit with the selected unit's coefficient; a
	/// unit with no coefficient counts as the base unit.
	/// </summary>
	public decimal ProcessedQuantityInBaseUOM => (ScannedQty ?? 0) * (SelectedUnitOfMeasure?.Coef ?? 1);

	/// <summary>
	/// The quantity the line asks the picker for: the ordered quantity for a line with no stock
	/// reserved, otherwise the allocated quantity.
	/// </summary>
	public decimal QtyToPick => IsNotReservedItem ? Qty ?? 0 : AllocatedQty;

	/// <summary>
	/// What is still to be picked on the line; a line with nothing picked yet counts as 0 picked.
	/// </summary>
	public decimal RemainingQtyToPick => QtyToPick - (PickedQty ?? 0);

	/// <summary>
	/// True once stock is allocated to the line, also for a line that was added as not reserved.
	/// </summary>
	public bool IsReserved => AllocatedQty > 0;

	public bool IsInventoryOrAssemblyItem => ItemType.IsInventoryOrAssembly();

	public IList<long> ShipOrderItemIds => Model.ShipOrderItemIds;

	/// <summary>
	/// The header row of the group the line belongs to: the nearest header above it in the parent's
	/// list whose group reaches this line. Null for a header itself and for a line outside any group.
	/// </summary>
	public PickOrderItemViewModel PickOrderHeader
	{
		get
		{
			var items = ParentViewModel?.Items;
			if (items == null || IsHeader)
			{
				return null;
			}

			var index = items.IndexOf(this);
			for (var i = index - 1; i >= 0; i--)
			{
				if (items[i].IsHeader)
				{
					var groupEnd = items[i].RowOrderNumberGroupEndNumber;
					return groupEnd == null || RowOrderNumber == null || groupEnd >= RowOrderNumber ? items[i] : null;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Raises change notification for every property, after the model was changed directly.
	/// </summary>
	public Task PopulateModelChanges()
	{
		RaisePropertiesChanged();
		return Task.CompletedTask;
	}

	/// <summary>
	/// Saves this line on its own under the parent order. A line of an order that has no id yet is
	/// not saved and gives false.
	/// </summary>
	public async Task<bool> Save()
	{
		var pickOrderId = ParentViewModel?.Model?.Id;
		if (pickOrderId == null)
		{
			return false;
		}

		Model.Id = await _pickOrderItemService.Save(Model, pickOrderId.Value);
		return true;
	}
}
