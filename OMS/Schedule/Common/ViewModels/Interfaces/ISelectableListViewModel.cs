/*
 * View model contract whose SelectionChanged takes no argument, unlike the generic schedule
 * variant.
 */
using OMS.Core.Base;

namespace OMS.Schedule.Common.ViewModels.Interfaces
{
	public interface ISelectableListViewModel : IBaseViewModel
	{
		void SelectionChanged();
	}
}
