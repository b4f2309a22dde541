/*
 * Top of an advanced task filter: a match mode applied to a list of items, each of which may nest
 * further items.
 */
using OMS.Models.Shared.Enums.UserTask;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class UserTaskAdvancedExpression
{
    public UserTaskAdvancedMatch Match { get; set; }

    public IList<UserTaskAdvancedItem> Items { get; set; }
}
