/*
 * Input for creating one production request: an item, a quantity with an optional unit of measure,
 * optional marker, pallet and source and target warehouse ids, a work order template, an assembly
 * action, optional delivery splits and custom dictionary values.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.ProductionRequest;

public class CreateProductionRequestModel : IContainsWarehouseContract
{
	public long ItemId { get; set; }

	public string? Description { get; set; }

	public decimal Qty { get; set; }

	public long? UnitOfMeasureId { get; set; }

	public long? MarkerId { get; set; }

	public long? WarehouseFrom { get; set; }

	public long? PalletId { get; set; }

	public long? WarehouseId { get; set; }

	public NameDto? WorkOrderTemplate { get; set; }

	public AssemblyAction Action { get; set; }

    /// <summary>
    /// Nullable list; each entry gives its own warehouse, quantity and optional customer.
    /// </summary>
    public IList<CreateProductionRequestDeliveryItemModel>? DeliveryItems { get; set; }

	/// <summary>
	/// Not marked nullable and has no default, so it stays null unless a value is assigned.
	/// </summary>
	public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
}
