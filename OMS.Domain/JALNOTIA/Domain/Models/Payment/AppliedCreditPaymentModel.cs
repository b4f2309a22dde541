/*
 * Describes one credit line: its number and date, its open balance and applied amount, whether it
 * is already applied, its source and source type, the customer it belongs to, and two memos. Its
 * only logic is returning Number as its text form.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Payment
{
	public class AppliedCreditPaymentModel : IdModel
	{
		public string Number { get; set; }

		public decimal OpenBalance { get; set; }

		public decimal AppliedAmount { get; set; }

		public bool IsAlreadyApplied { get; set; }

		public DateTime Date { get; set; }

		public string Memo { get; set; }

		public long? SourceId { get; set; }

		public BusinessObjectType? SourceType { get; set; }

		public string ReferenceNumber { get; set; }

		public long? CustomerCreditId { get; set; }

		public bool SaleOrderReturnCredit { get; set; }

		public string CustomerDisplayName { get; set; }

		public long? CustomerId { get; set; }
        
		public string AppliedMemo { get; set; }

		/// <summary>
		/// Lists and bound controls that show this object as text show its Number, and they show
		/// null when Number is unset.
		/// </summary>
		public override string ToString()
		{
		    return Number;
		}
	}
}
