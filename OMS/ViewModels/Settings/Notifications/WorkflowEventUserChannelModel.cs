/*
 * Bindable row for one user's notification choices. It holds contact details, per-channel flags
 * and reminder index selections, which ReminderScheduleHelper fills by schedule index.
 * SelectedReminderCount is computed on read and stores nothing. Its change notice is raised by the
 * collection-changed handler and by the item handler for IsSelected. _trackedSelections records
 * which items that item handler is subscribed to.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Settings.Notifications;

public class WorkflowEventUserChannelModel : NotificationObject
{
    /// <summary>
    /// Lets each item be subscribed at most once. It also lets every handler be removed on a Reset,
    /// whose event args list no old items.
    /// </summary>
    private readonly HashSet<ReminderIndexSelectionModel> _trackedSelections = new();

    private bool _popup;
    private bool _email;
    private bool _sms;
    private bool _onlyIfShortPicked;

    private ObservableCollection<ReminderIndexSelectionModel> _reminderIndexSelections;

    public long UserId { get; set; }
    public string UserName { get; set; }
    public string UserEmail { get; set; }
    public string UserPhone { get; set; }

    /// <summary>
    /// Blank or whitespace contact values count as absent.
    /// </summary>
    public bool HasEmail => !string.IsNullOrWhiteSpace(UserEmail);
    public bool HasPhone => !string.IsNullOrWhiteSpace(UserPhone);

    public bool Popup { get => _popup; set => SetProperty(ref _popup, value); }
    public bool Email { get => _email; set => SetProperty(ref _email, value); }
    public bool Sms { get => _sms; set => SetProperty(ref _sms, value); }

    public bool OnlyIfShortPicked { get => _onlyIfShortPicked; set => SetProperty(ref _onlyIfShortPicked, value); }

    public ObservableCollection<ReminderIndexSelectionModel> ReminderIndexSelections { get => _reminderIndexSelections; set => SetProperty(ref _reminderIndexSelections, value); }
    /// <summary>
    /// Counts ticked entries at each read, and gives 0 when the collection is null.
    /// </summary>
    public int SelectedReminderCount => _reminderIndexSelections?.Count(s => s.IsSelected) ?? 0;

    private void AttachReminderSelectionHandlers(ObservableCollection<ReminderIndexSelectionModel> collection)
    {
        collection.CollectionChanged += OnReminderSelectionsCollectionChanged;
        foreach (var item in collection)
            TrackItem(item);
    }

    private void DetachReminderSelectionHandlers(ObservableCollection<ReminderIndexSelectionModel> collection)
    {
        collection.CollectionChanged -= OnReminderSelectionsCollectionChanged;
        UntrackAll();
    }

    private void OnReminderSelectionsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // A Reset, such as from Clear, does not report which items left. So every tracked item is
        // released and whatever the collection still holds is subscribed again.
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
        {
            UntrackAll();

            if (sender is ObservableCollection<ReminderIndexSelectionModel> collection)
            {
                foreach (var item in collection)
                    TrackItem(item);
            }
        }
        else
        {
            if (e.OldItems != null)
                foreach (ReminderIndexSelectionModel item in e.OldItems)
                    UntrackItem(item);

            if (e.NewItems != null)
                foreach (ReminderIndexSelectionModel item in e.NewItems)
                    TrackItem(item);
        }

        // Raised after every kind of collection change, whether or not the count moved.
        RaisePropertyChanged(() => SelectedReminderCount);
    }

    private void TrackItem(ReminderIndexSelectionModel item)
    {
        // HashSet.Add returns false for an item already tracked, which prevents a second
        // subscription.
        if (item == null || !_trackedSelections.Add(item))
            return;

        item.PropertyChanged += OnReminderSelectionItemChanged;
    }

    private void UntrackItem(ReminderIndexSelectionModel item)
    {
        if (item == null || !_trackedSelections.Remove(item))
            return;

        item.PropertyChanged -= OnReminderSelectionItemChanged;
    }

    private void UntrackAll()
    {
        foreach (var item in _trackedSelections)
            item.PropertyChanged -= OnReminderSelectionItemChanged;

        _trackedSelections.Clear();
    }

    private void OnReminderSelectionItemChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only IsSelected changes can alter the count, so other property changes are ignored.
        if (e.PropertyName == nameof(ReminderIndexSelectionModel.IsSelected))
            RaisePropertyChanged(() => SelectedReminderCount);
    }
}
