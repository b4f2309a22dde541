/*
 * Row contract for the open-bills payment list: a bill's amounts and due date, its selection
 * state, and a back reference to the parent list view model.
 */
using System;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.Bill.List
{
	/// <summary>
	/// The i open bills list item view model.
	/// </summary>
	public interface IOpenBillListItemViewModel
	{
		bool HasErrors { get; }

		long? Id { get; set; }

		bool Selected { get; set; }

		long? VendorId { get; }

		decimal TotalAmount { get; }

		decimal OpenBalance { get; set; }

		decimal PaidAmount { get; set; }

		decimal? WriteOffAmount { get; set; }

		decimal? Payment { get; set; }

		decimal? CreditAmount { get; set; }

		DateTime? DueDate { get; }

		IOpenBillListViewModel ParentViewModel { get; set; }

		/// <summary>
		/// Sets payment and credit together; writeOffAmount is null when omitted.
		/// </summary>
		void SetPayment(decimal? paymentAmount, decimal? creditAmount, decimal? writeOffAmount = null);

		void Select();

		void Deselect();
	}
}
