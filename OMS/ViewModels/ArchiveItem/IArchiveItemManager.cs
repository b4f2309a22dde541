/*
 * Adds items from the archive through two async dialog entry points that return a bool, and
 * publishes add results through a weak event.
 */
using System;
using System.Threading.Tasks;
using OMS.Shared.Common.Weak;
using OMS.ViewModels.ArchiveItem.Models;

namespace OMS.ViewModels.ArchiveItem
{
	public interface IArchiveItemManager
	{
		FastSmartWeakEvent<EventHandler<AddItemFromArchiveResultEventArgs>> AddSearchResultFromArchive { get; }

		Task<bool> OpenAddItemDialog(ArchiveItemOpenDialogParam param);

		Task<bool> AddNewItem(ArchiveItemOpenDialogParam param);
	}
}
