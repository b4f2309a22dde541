/*
 * Pairs an offset index and its label with an IsSelected flag, and changes to that flag go through
 * SetProperty for binding.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Settings.Notifications;

public class ReminderIndexSelectionModel : NotificationObject
{
    private bool _isSelected;

    public int OffsetIndex { get; set; }
    public string DisplayLabel { get; set; }
    public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
}
