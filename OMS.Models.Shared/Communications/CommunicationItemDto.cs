using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// List-row projection for the unified Communications tab.
	/// </summary>
	public class CommunicationItemDto
	{
		/// <summary>Discriminator: Mail or Sms.</summary>
		public CommunicationsChannel Channel { get; set; }

		/// <summary>Id on the email-source table (Mail.Id or CommunicationLogTexts.Id).</summary>
		public long Id { get; set; }

		/// <summary>
		/// Input or Output. Output rows always report Viewed = true.
		/// </summary>
		public EmailType Direction { get; set; }

		/// <summary>
		/// Read/unread flag.  Outgoing messages (Direction == Output) are always
		/// shown as <c>true</c> — they have no read receipt.
		/// </summary>
		public bool Viewed { get; set; }

		/// <summary>From address (email) or contact phone (SMS).</summary>
		public string FromAddress { get; set; }

		/// <summary>Display name; falls back to FromAddress when unknown.</summary>
		public string FromDisplayName { get; set; }

		/// <summary>To address (email) or sender phone (SMS).</summary>
		public string ToAddress { get; set; }

		public string Subject { get; set; }

		public string ShortBody { get; set; }

		/// <summary>
		/// Presumably the sort key for list rows. Thread messages are ordered oldest to newest.
		/// </summary>
		public DateTime CreateDate { get; set; }

		/// <summary>
		/// Number of rows in the SmartGrid-style aggregated dropdown
		/// (30-day count of messages from the same sender, excluding outgoing).
		/// </summary>
		public int ThreadCount { get; set; }

		/// <summary>
		/// Number of incoming messages in the last 30 days from the same
		/// <see cref="FromAddress"/>/phone that are not viewed.
		/// </summary>
		public int ThreadUnreadCount { get; set; }

		// ---- Origin metadata for email reply threading ----
		//
		// Set for Mail rows with EmailType.Output.  Empty/null for inbound or SMS rows.
		// The Reply / Forward flow uses these to construct an outbound email that joins
		// the same conversation as the original visible in the viewer.

		/// <summary>Message id of the source email.</summary>
		public string SourceMessageId { get; set; }

		/// <summary>InternetMessageId of the outbound (for In-Reply-To / References).</summary>
		public string InReplyTo { get; set; }

		/// <summary>Related Task.Id when the outbound is anchored to a task.</summary>
		public long? SourceTaskId { get; set; }

		/// <summary>Task.Number for "RE:" subject prefix on replies.</summary>
		public string SourceTaskNumber { get; set; }

		// ---- Attached business object ----
		//
		// Populated only for task-anchored emails (SourceTaskId != null). Resolved
		// server-side from Task.BusinessObjectType + Task.BusinessObjectId. The
		// frontend uses AttachedToEntityType as the discriminator passed to
		// PromoteEmailToConversation (Customer, Contact or Vendor).
		//
		// AttachedToEntityNumber is a domain-agnostic number:
		//   Customer → Customer.AccountID
		//   Contact  → first URL-suffix segment (e.g. "801" from ".../801")
		//   Vendor   → Vendor.VendorCustomerAccountID
		//
		// AttachedToAccountName is the head party's display name (Business.Name
		// or Customer.Name). For Contact-attached tasks the name — like the
		// account number — extracted from the .Url's middle segment.

		/// <summary>BusinessObjectType of the attached Customer/Contact/Vendor. Null when SourceTaskId is null.</summary>
		public int? AttachedToEntityType { get; set; }

		/// <summary>PK of the attached Customer/Contact/Vendor. Null when SourceTaskId is null.</summary>
		public long? AttachedToEntityId { get; set; }

		/// <summary>Domain-agnostic account number; null when no head party is attached.</summary>
		public string AttachedToEntityNumber { get; set; }

		/// <summary>Head party display name (Customer/Contact/Vendor); null when no head party is attached.</summary>
		public string AttachedToAccountName { get; set; }

		/// <summary>
		/// Number of children in the SmartGrid-2 expandable detail panel.  Files
		/// rows contribute their attachments; Mail-output rows contribute their
		/// outgoing attachments and the related TaskEmailLog rows.  Zero for
		/// everything else (the expander hides itself when this is 0).
		/// </summary>
		public int FilesCount { get; set; }

		/// <summary>
		/// Total number of results for the current load+filter query, repeated
		/// on every row.  Used by the SmartGrid2 pager component for total
		/// page count.  Mirrors the InvoiceListItemDto / CustomerListItemDto
		/// "RowsCount" convention so components that compute pages identically
		/// (pager(data.RowsCount, take, skip)) work without modification.
		/// </summary>
		public int RowsCount { get; set; }
	}
}
