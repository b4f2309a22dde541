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
	}
}
