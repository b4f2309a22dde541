/*
 * Fluent pallet assignment: Assign returns the pipeline for chaining, then All, Assigned and
 * Unassigned read the item lists.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Pallet;

namespace OMS.ViewModels.Dictionary.Pallet.Interfaces
{
	public interface IPalletPipeline
	{
		IPalletPipeline Assign(long itemId, long palletId, decimal qty);

		IList<BulkAssignPalletItemModel> All();

		IList<BulkAssignPalletItemModel> Assigned();

		IList<BulkAssignPalletItemModel> Unassigned();
	}
}
