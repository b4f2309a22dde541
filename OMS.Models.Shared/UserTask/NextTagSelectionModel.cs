/*
 * One chosen next tag in a transition, with optional overrides for the created task. Kind defaults
 * to Step and CreateTask to true, so JSON that omits them keeps those values.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.UserTask;

public class NextTagSelectionModel
{
    public long DocumentTagId { get; set; }

    public TagKind Kind { get; set; } = TagKind.Step;

    public bool CreateTask { get; set; } = true;

    public string TaskNameOverride { get; set; }

    public long? AssigneeUserIdOverride { get; set; }

    public DateTime? DueDateOverride { get; set; }
}
