/*
 * Reads one item's name and lot lines from the "InputModel" view parameter into read-only
 * properties, and its only command closes the dialog with a null result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Crm.Inventory;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs
{
	/// <summary>
	/// Feeds the lot details dialog with the lot lines of one item. It only offers closing.
	/// </summary>
	public class LotDetailsDialogViewModel : BaseViewModel
	{
		public LotDetailsDialogViewModel(NavigationManager navigationManager,
			Messenger messenger,
			ViewParams viewParams)
			: base(navigationManager, messenger, viewParams)
		{
		}

		public DelegateCommand CloseCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => CloseCommand, Close);

		private string _itemName;
		private IList<LotLineDto> _lots = new List<LotLineDto>();

		public string ItemName => _itemName;

		public IList<LotLineDto> Lots => _lots;

		protected override void InitViewParamsInternal()
		{
			// Without an input model the item name stays null and the lot list stays empty.
			if (!ViewParams.HasValue<LotDetailsInput>("InputModel"))
				return;

			var input = ViewParams.Get<LotDetailsInput>("InputModel");

			// A blank or whitespace-only name is stored as null.
			_itemName = string.IsNullOrWhiteSpace(input.ItemName) ? null : input.ItemName;
			// A null list becomes empty and null entries are dropped, so the dialog never receives
			// null lot lines.
			_lots = (input.Lots ?? new List<LotLineDto>()).Where(x => x != null).ToList();
		}

		private void Close(BaseDialogContent dialog)
		{
			// Closing reports nothing back to the caller, so the result is null.
			dialog?.DialogContainer.SetResult(null);
		}
	}
}
