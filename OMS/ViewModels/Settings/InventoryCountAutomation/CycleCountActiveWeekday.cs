/*
 * Presents one weekday as an on/off toggle over a weekday bit mask that this class does not store.
 * The mask is reached through the read and write delegates given at construction, so instances for
 * different days can share one stored integer. Reading IsActive tests this day's bit, and setting
 * it rewrites the whole mask with only that bit changed, then notifies bindings.
 */
using System;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.ViewModels.Settings.InventoryCountAutomation;

public class CycleCountActiveWeekday : NotificationObject
{
    /// <summary>
    /// Fixed at construction from the weekday, so each instance only ever tests and changes this
    /// one bit.
    /// </summary>
    private readonly InventoryCountWeekdays _flag;
    private readonly Func<int> _read;
    private readonly Action<int> _write;

    public CycleCountActiveWeekday(DayOfWeek dayOfWeek, Func<int> read, Action<int> write)
    {
        DayOfWeek = dayOfWeek;
        _flag = FlagOf(dayOfWeek);
        _read = read;
        _write = write;
    }

    public DayOfWeek DayOfWeek { get; }

    public string Name => DayOfWeek.ToString();

    /// <summary>
    /// Whether this weekday's bit is set in the combined weekday value.
    /// </summary>
    public bool IsActive
    {
        get => ((InventoryCountWeekdays)_read()).HasFlag(_flag);
        // Sets or clears this weekday's bit through the shared write action.
        set
        {
            // Reads the current mask on both paths, so bits belonging to other days are kept when
            // this day's bit is set or cleared.
            _write(value ? _read() | (int)_flag : _read() & ~(int)_flag);
            // This only notifies this instance's bindings. Other instances sharing the mask read
            // it lazily and show a changed value only after their own Refresh.
            Refresh();
        }
    }

    /// <summary>
    /// Raises a change notification for <see cref="IsActive"/>.
    /// </summary>
    public void Refresh()
    {
        RaisePropertyChanged(() => IsActive);
    }

    private InventoryCountWeekdays FlagOf(DayOfWeek dayOfWeek)
    {
        // Any DayOfWeek that matches no arm, Saturday included, falls to the discard arm and maps
        // to Saturday.
        return dayOfWeek switch
        {
            DayOfWeek.Sunday => InventoryCountWeekdays.Sunday,
            DayOfWeek.Monday => InventoryCountWeekdays.Monday,
            DayOfWeek.Tuesday => InventoryCountWeekdays.Tuesday,
            DayOfWeek.Wednesday => InventoryCountWeekdays.Wednesday,
            DayOfWeek.Thursday => InventoryCountWeekdays.Thursday,
            DayOfWeek.Friday => InventoryCountWeekdays.Friday,
            _ => InventoryCountWeekdays.Saturday
        };
    }
}
