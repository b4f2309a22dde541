/*
 * View model for a carton group in the item receipt print preview: it holds the group's sale order
 * and its carton item rows. Its command opens that sale order in a dialog, passing the order's id
 * through the shared view parameters.
 */
using MireDex.Client.Commands;
using OMS.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using MireDex.Client.Utils;

namespace OMS.ViewModels.ItemReceipt.Edit.PrintPreview
{
	public class ItemReceiptPrintPreviewCartonGroupViewModel : BaseViewModel
	{
		private readonly NavigationExplorer _navigationExplorer;

		public ItemReceiptPrintPreviewCartonGroupViewModel(
			NavigationManager navigationManager, 
			Messenger messenger, 
			ViewParams viewParams, 
			NavigationExplorer navigationExplorer) : base(navigationManager, messenger, viewParams)
		{
			this._navigationExplorer = navigationExplorer;
		}
		
		/// <summary>
		/// The command can run only while SaleOrder is set, so running it never reaches
		/// SaleOrder.Id through a null order.
		/// </summary>
		public DelegateCommand OpenSaleOrderCommand
			=> GetCommand(() => OpenSaleOrderCommand, OpenSaleOrder, () => SaleOrder != null);
        
        public NameDto SaleOrder { get; set;}

		public IList<ItemReceiptPrintPreviewCartonItemViewModel> Items { get; set; }
		
		private void OpenSaleOrder()
		{
			ViewParams[ViewKeys.Id] = SaleOrder.Id;
			_navigationExplorer.ShowSaleOrderDialog();
		}
	}
}
