/*
 * Describes one reminder offset as an amount, a time unit and a before/after direction, and builds
 * a readable label from them.
 */
using OMS.Domain.Extensions;
using OMS.Models.Shared.Enums.UserTask;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Settings.Notifications;

public class ReminderOffsetModel : NotificationObject
{
    /// <summary>
    /// New offsets default to an amount of 1 in Minutes, before the event.
    /// </summary>
    private decimal _amount = 1;
    private ReminderTimeUnit _unit = ReminderTimeUnit.Minutes;
    private bool _isBefore = true;

    public decimal Amount { get => _amount; set => SetProperty(ref _amount, value); }
    public ReminderTimeUnit Unit { get => _unit; set => SetProperty(ref _unit, value); }
    public bool IsBefore { get => _isBefore; set => SetProperty(ref _isBefore, value); }

    public string DisplayLabel {
        get {
            // Whole amounts print with no decimals and others are rounded to at most two places,
            // so 2 gives "2", 1.5 gives "1.5" and 1.257 gives "1.26".
            var formattedAmount = Amount == decimal.Truncate(Amount) ? Amount.ToString("0") : Amount.ToString("0.##");
            return $"{formattedAmount} {Unit.GetDescription()} {(IsBefore ? "before" : "after")}";
        }
    }

    public void RaiseDisplayLabelChanged()
    {
        // DisplayLabel is computed on each read, and the three setters in this class do not
        // announce it, so callers raise it here after changing them.
        RaisePropertyChanged(() => DisplayLabel, false, true);
    }
}
