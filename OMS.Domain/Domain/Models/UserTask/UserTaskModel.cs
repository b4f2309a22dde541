/*
 * Full user task: its description, assignee, creator, due date, status, type, the entity it
 * belongs to, the document tag it was created from, selling items, line item and item ids, and
 * customer.
 */
using System;
using System.Collections.Generic;
using OMS.Domain.Base;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.UserTask;
namespace OMS.Domain.Models.UserTask;

public class UserTaskModel : NameModel
{
    public string Description { get; set; }

    public long? AssignedUserId { get; set; }

    /// <summary>
    /// Holds the assigned user's details next to AssignedUserId; nothing here keeps the two in
    /// step.
    /// </summary>
    public UserListItemModel AssignedUser { get; set; }

    public long? CreatedById { get; set; }
    public string CreatedByName { get; set; }

    public DateTime? DueDate { get; set; }

    public UserTaskStatus Status { get; set; }

    public bool IsOverdue { get; set; }

    public UserTaskEntityType EntityType { get; set; }

    public long? CreatedByDocumentTagId { get; set; }

    public UserTaskTypeDto Type { get; set; }

    public NameDto TaskEntity { get; set; }

    /// <summary>
    /// Items, LineItemsIds and ItemIds are separate settable members; none is derived from another.
    /// </summary>
    public IList<SellingItemModel> Items { get; set; }
    public long[] LineItemsIds { get; set; }
    public long[] ItemIds { get; set; }
	public DateTime CreateDate { get; set; }
    public CustomerShortDto Customer { get; set; }
}
