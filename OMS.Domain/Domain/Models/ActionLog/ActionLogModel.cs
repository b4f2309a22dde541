/*
 * Holds one action log entry about a business object: who acted, when, why, its subtype, and two
 * lists of per-item details. ToString returns the preformatted ParsedFullMessage when it has text
 * and otherwise falls back to the base implementation. Both detail lists start empty, so callers
 * can add to them without first checking for null.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Logs;

namespace OMS.Domain.Models.ActionLog;

public class ActionLogModel : IdModel
{
	public long BusinessObjectId { get; set; }

	/// <summary>
	/// Nullable, so an entry can carry no user id while UserName is held on its own.
	/// </summary>
	public long? UserId { get; set; }

	public string UserName { get; set; }

	public BusinessObjectType BusinessObjectType { get; set; }

	public string Reason { get; set; }

	public DateTime CreateDate { get; set; }

	public ActionLogSubType SubType { get; set; }

	public List<AdditionalLogInfo> MainLogInfo { get; set; } = new List<AdditionalLogInfo>();

	public List<AdditionalLogInfo> AdditionalLogInfo { get; set; } = new List<AdditionalLogInfo>();

	public SaveOrderChecklistLogModel OrderChecklist { get; set; }

	public string ParsedFullMessage { get; set; }

	public override string ToString()
	{
		// A null message and an empty one both fall through to the base ToString.
		if (!String.IsNullOrEmpty(this.ParsedFullMessage))
		{
			return this.ParsedFullMessage;
		}

		return base.ToString();
	}
}

public class AdditionalLogInfo
{
	public long? AdditionalChildItemId { get; set; }

	public long? ItemId { get; set; }

	public Guid? ItemGuid { get; set; }

	public string ItemName { get; set; }

	public string ItemDescription { get; set; }

	public BusinessObjectType? ItemType { get; set; }

	public long? ChildItemId { get; set; }

	public string ChildItemName { get; set; }

	public string ChildItemNameDescription { get; set; }

	public BusinessObjectType? ChildItemType { get; set; }

	public string MessagePattern { get; set; }

	/// <summary>
	/// Old and new quantities are nullable, so a detail record may carry no quantity at all.
	/// </summary>
	public decimal? OldQty { get; set; }

	public decimal? NewQty { get; set; }

	public string OldFieldValue { get; set; }

	public string NewFieldValue { get; set; }

	public string Place { get; set; }

	public long? RouteId { get; set; }

	public string RouteNumber { get; set; }

	public DateTime? RemoteEventDate { get; set; }
}
