using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SubstitutedItem;

namespace OMS.Domain.Models.SubstitutedItem
{
	/// <summary>
	/// Links one item to a substitute; the substitute id is nullable, so a row may name the item
	/// with no substitute chosen yet.
	/// </summary>
	public class ItemSubstitutedItemBaseModel : IdModel
	{
		#region Item

		public long ItemId { get; set; }

		#endregion

		#region SubstitutedItem

		public long? SubstitutedItemId { get; set; }

		#endregion

		#region Description

		public string? Description { get; set; }

		#endregion
	}

	/// <summary>
	/// Adds a note and the cross-apply flag to the base link between an item and its substitute.
	/// </summary>
	public class ItemSubstitutedItemModel : ItemSubstitutedItemBaseModel
	{
		public string? Note { get; set; }

		/// <summary>
		/// This attribute is needed to have a separate record for grid/table view on SO/O/IN forms.
		/// </summary>
		public bool IsCrossApply { get; set; }
	}
}
