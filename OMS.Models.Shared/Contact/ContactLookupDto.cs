/*
 * Lookup result for a contact search. It holds the identity, kind and matched info type, balances
 * and activity counters, the last order, a parent, and snapshot lists of sale orders, invoices,
 * payments and ship orders. EmailLookupModel holds only an email string.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Contact
{
	public class ContactLookupDto
	{
		public long              Id             { get; set; }
		public string            Name           { get; set; }
		public ContactLookupKind Kind           { get; set; }
		/// <summary>
		/// Nullable, so a result can carry no matched info type.
		/// </summary>
		public CustomerInfoType? MatchedInfoType { get; set; }
		public decimal?  OpenBalance    { get; set; }
		public int?      OpenTasksCount { get; set; }
		public int?      OrdersCount90d { get; set; }
		public string    LastOrderNumber { get; set; }
		public DateTime? LastOrderDate   { get; set; }
		public string LastOrderSummary { get; set; }
		public string ContactEmail { get; set; }
		/// <summary>
		/// Each count has a matching snapshot list below, but nothing here ties a count to the
		/// length of its list.
		/// </summary>
		public int?      SaleOrdersCount120d  { get; set; }
		public int?      InvoicesCount120d    { get; set; }
		public int?      PaymentsCount120d    { get; set; }
		public int?      ShipOrdersCount120d  { get; set; }
		public long?     ParentId             { get; set; }
		public string    ParentName          { get; set; }
		public IList<ContactDocumentSnapshotItem> SaleOrders120d   { get; set; }
		public IList<ContactDocumentSnapshotItem> Invoices120d     { get; set; }
		public IList<ContactDocumentSnapshotItem> Payments120d     { get; set; }
		public IList<ContactDocumentSnapshotItem> ShipOrders120d   { get; set; }
	}
	public class EmailLookupModel
	{
		public string Email { get; set; }
	}
}
