using System.Threading.Tasks;

namespace OMS.Schedule.Common.ViewModels.Interfaces
{
	public interface IScheduleListViewModel
	{
		/// <summary>
		/// Search data to start. When given custom args for search.
		/// </summary>
		/// <param name="forceLoader">If given true Progress loader will be show.</param>
		/// <returns>Awaitable task.</returns>
		Task Search(bool forceLoader = false);

		/// <summary>
		/// Raise can execute changed event.
		/// </summary>
		void RaiseCanExecuteChanged();

		/// <summary>
		/// Acts on the rows currently selected in the list.
		/// </summary>
		void MarkSelectedAsRead();
	}

	/// <summary>
	/// Contravariant in TListModel, so a view model for a base row type can serve a more derived
	/// row type.
	/// </summary>
	public interface IScheduleListViewModel<in TListModel> : IScheduleListViewModel where TListModel : IBaseSelectableScheduleListItemModel
	{
		/// <summary>
		/// Handler for change data grid selection.
		/// </summary>
		void SelectionChanged(TListModel model);
	}
}
