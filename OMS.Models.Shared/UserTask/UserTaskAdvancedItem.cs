/*
 * One node of an advanced task filter. It holds a field, an operator and values, a date range or a
 * preset, plus an optional connector. Through its own Match and Items it can also act as a nested
 * group, and the type sets no depth limit.
 */
using OMS.Models.Shared.Enums.UserTask;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class UserTaskAdvancedItem
{
    public UserTaskAdvancedField Field { get; set; }

    public UserTaskAdvancedOperator Operator { get; set; }

    public IList<string> Values { get; set; }

    public DateTime? From { get; set; }

    public DateTime? To { get; set; }

    public string Preset { get; set; }

    public UserTaskAdvancedConnector? Connector { get; set; }

    public UserTaskAdvancedMatch? Match { get; set; }

    public IList<UserTaskAdvancedItem> Items { get; set; }
}
