/*
 * Parent contract for the open-bills list: owns the payment panel and receives per-row calls for
 * selection, payment and total updates.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.Bill.List
{
	/// <summary>
	/// The i open bills list view model.
	/// </summary>
	public interface IOpenBillListViewModel : ISelectableParentViewModel
	{
		IPaymentPanelViewModel PaymentPanel { get; set; }

		/// <summary>
		/// items is optional and is null when omitted.
		/// </summary>
		void UpdateTotal(IList<IOpenBillListItemViewModel> items = null);

		void SelectionChanged(IOpenBillListItemViewModel sender);

		void TrySetPayment(IOpenBillListItemViewModel item);

		void CheckApplyedCredit();

		void Wait(bool state);

		void ShowPurchaseOrderQuickView(long purchaseOrderId);
	}
}
