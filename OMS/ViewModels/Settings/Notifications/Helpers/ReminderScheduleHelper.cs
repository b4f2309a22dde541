/*
 * Lists the unit and direction options for reminder pickers, checks that an offset is at least one
 * minute, and keeps each user row's reminder checkboxes consistent with the event's reminder
 * schedule. Rows store selections by schedule index, so reordering the schedule would silently
 * move ticks onto other offsets. SortAndRemapSelections avoids that in two steps. First it
 * snapshots each row's ticked offsets as offset objects, and only then does it reorder and rebuild
 * the rows by new index. Swapping those steps would read indexes against the already reordered
 * list.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Extensions;
using OMS.Models.Shared;
using OMS.Models.Shared.Enums.UserTask;
using OMS.ViewModels.Settings.Notifications;

namespace OMS.ViewModels.Settings.Notifications.Helpers;

public static class ReminderScheduleHelper
{
    /// <summary>
    /// One entry per enum value, in declaration order, labelled by each value's description.
    /// </summary>
    public static IReadOnlyList<NameValueModel<ReminderTimeUnit>> TimeUnitOptions { get; } =
        Enum.GetValues<ReminderTimeUnit>()
            .Select(unit => new NameValueModel<ReminderTimeUnit> { Name = unit.GetDescription(), Value = unit })
            .ToList();

    /// <summary>
    /// Value true means the reminder fires before the reference time.
    /// </summary>
    public static IReadOnlyList<NameValueModel<bool>> DirectionOptions { get; } =
        new[]
        {
            new NameValueModel<bool> { Name = "Before", Value = true },
            new NameValueModel<bool> { Name = "After",  Value = false }
        };

    /// <summary>
    /// Rebuilds purely by position, so index 1 stays ticked even if a different offset now sits at
    /// position 1. The list is cleared first, so a null schedule leaves the row empty. Previous
    /// indexes at or past the new count are dropped, and duplicate indexes collapse in the HashSet.
    /// </summary>
    public static void RebuildIndexSelections(WorkflowEventUserChannelModel row, IList<ReminderOffsetModel> schedule, IList<int> previouslySelectedIndexes)
    {
        row.ReminderIndexSelections.Clear();
        if (schedule == null) return;
        var selected = previouslySelectedIndexes != null ? new HashSet<int>(previouslySelectedIndexes) : new HashSet<int>();
        for (int i = 0; i < schedule.Count; i++)
        {
            row.ReminderIndexSelections.Add(new ReminderIndexSelectionModel
            {
                OffsetIndex  = i,
                DisplayLabel = schedule[i].DisplayLabel,
                IsSelected   = selected.Contains(i),
            });
        }
    }

    /// <summary>
    /// The threshold is total seconds, so an offset of exactly one minute passes and anything
    /// shorter fails.
    /// </summary>
    public static bool IsValidOffset(decimal amount, ReminderTimeUnit unit) =>
        unit.ToTotalSeconds(amount) >= 60m;

    /// <summary>
    /// Re-sorts the event's <see cref="UserTaskWorkflowEventSettingModel.ReminderSchedule"/> by effective offset
    /// and rebuilds every user row's <see cref="WorkflowEventUserChannelModel.ReminderIndexSelections"/> so that
    /// each row's effective selection is preserved by its new index.
    /// </summary>
    public static void SortAndRemapSelections(UserTaskWorkflowEventSettingModel evt)
    {
        if (evt?.ReminderSchedule == null) return;

        var previouslySelected = SnapshotSelectedOffsets(evt);
        ApplyScheduleOrder(evt, previouslySelected);
    }

    /// <summary>
    /// Indexes outside the schedule and unticked entries are ignored, and null rows or rows without
    /// selections get no entry. Offsets that compare equal land in one set entry.
    /// </summary>
    public static Dictionary<WorkflowEventUserChannelModel, HashSet<ReminderOffsetModel>> SnapshotSelectedOffsets(
        UserTaskWorkflowEventSettingModel evt)
    {
        var map = new Dictionary<WorkflowEventUserChannelModel, HashSet<ReminderOffsetModel>>();
        if (evt?.ReminderSchedule == null || evt.UserChannels == null) return map;

        foreach (var channel in evt.UserChannels)
        {
            if (channel?.ReminderIndexSelections == null) continue;

            var selected = new HashSet<ReminderOffsetModel>();
            foreach (var sel in channel.ReminderIndexSelections)
            {
                if (sel.IsSelected && sel.OffsetIndex >= 0 && sel.OffsetIndex < evt.ReminderSchedule.Count)
                    selected.Add(evt.ReminderSchedule[sel.OffsetIndex]);
            }

            map[channel] = selected;
        }

        return map;
    }

    public static void ApplyScheduleOrder(
        UserTaskWorkflowEventSettingModel evt,
        Dictionary<WorkflowEventUserChannelModel, HashSet<ReminderOffsetModel>> perRowSelected)
    {
        if (evt?.ReminderSchedule == null) return;

        // Before-offsets get negative keys, so they come first with the earliest first. For
        // example, 2 h before gives -120, 15 min before gives -15 and 30 min after gives 30.
        // OrderBy is stable, so offsets with equal keys keep their relative order.
        var sorted = evt.ReminderSchedule.OrderBy(OffsetSortKey).ToList();
        // The list is cleared and refilled only when the order actually changed, so an already
        // sorted schedule is left untouched.
        if (!sorted.SequenceEqual(evt.ReminderSchedule))
        {
            evt.ReminderSchedule.Clear();
            foreach (var item in sorted)
                evt.ReminderSchedule.Add(item);
        }

        if (evt.UserChannels == null) return;

        foreach (var channel in evt.UserChannels)
        {
            if (channel == null) continue;

            if (channel.ReminderIndexSelections == null)
                channel.ReminderIndexSelections = new ObservableCollection<ReminderIndexSelectionModel>();

            channel.ReminderIndexSelections.Clear();
            // A row missing from the map gets null here, which leaves every one of its entries
            // unticked.
            perRowSelected.TryGetValue(channel, out var selected);

            for (int i = 0; i < evt.ReminderSchedule.Count; i++)
            {
                var offset = evt.ReminderSchedule[i];
                channel.ReminderIndexSelections.Add(new ReminderIndexSelectionModel
                {
                    OffsetIndex  = i,
                    DisplayLabel = offset.DisplayLabel,
                    IsSelected   = selected?.Contains(offset) == true,
                });
            }
        }
    }

    public static long OffsetSortKey(ReminderOffsetModel o)
    {
        // Math.Round on decimal rounds midpoints to even. So 90 seconds (1.5 min) becomes 2, while
        // 150 seconds (2.5 min) also becomes 2.
        long minutes = (long)Math.Round(o.Unit.ToTotalSeconds(o.Amount) / 60m);
        return o.IsBefore ? -minutes : minutes;
    }
}
