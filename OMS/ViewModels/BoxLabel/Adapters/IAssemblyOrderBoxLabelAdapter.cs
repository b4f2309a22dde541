using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OMS.ViewModels.AssemblyOrder.Edit;
using OMS.ViewModels.BoxLabel.Models;

namespace OMS.ViewModels.BoxLabel.Adapters
{
	/// <summary>
	/// Description: Builds a box-label input layout from AO lines with item master data and resolved tokens per row.
	/// </summary>
	public interface IAssemblyOrderBoxLabelAdapter
	{
		/// <summary>
		/// Assembly order rows also need per-row tokens resolved before they can be laid out.
		/// </summary>
		Task<BoxLabelInputModel> Build(
			IEnumerable<AssemblyOrderItemViewModel> orderItems,
			CancellationToken cancellationToken = default(CancellationToken));
	}
}
