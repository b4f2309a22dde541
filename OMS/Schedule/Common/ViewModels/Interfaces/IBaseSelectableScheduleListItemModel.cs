using System.Collections.Generic;
using OMS.Domain.Base.Interfaces;

namespace OMS.Schedule.Common.ViewModels.Interfaces
{
	/// <summary>
	/// Select-able schedule list item model contract with <see cref="Ids"/> collection for grouping (e.g po + pro).
	/// </summary>
	public interface IBaseSelectableScheduleListItemModel : IBaseSelectableListItemModel
	{
		/// <summary>
		/// Holds several record ids for one grouped row, so a single line can stand for more than
		/// one record.
		/// </summary>
		IList<long> Ids { get; set; }
	}
}
