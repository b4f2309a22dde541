/*
 * Row contract for marker assignment grouping: read-only item set and dimension keys, plus
 * settable first-in-group and first-in-item-set markers.
 */
namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Helpers
{
	public interface IAssignMarkerGroupingItem
	{
		long? ItemSetId { get; }
		long? DimensionId { get; }
		long? DimensionValueId { get; }
		decimal? DimensionValueQty { get; }

		bool FirstItemInGroup { get; set; }

		bool FirstItemInItemSet { get; set; }
	}
}
