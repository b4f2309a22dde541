using MireDex.Client.Commands;
using OMS.Core.Base.Events;
using MireDex.Client.Utils;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Commission;

public class ComplexCommissionPanelViewModel : BaseViewModel
{
    private ObservableRangeCollection<ComplexCommissionDto> _items;

    public ComplexCommissionPanelViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
        _items = new ObservableRangeCollection<ComplexCommissionDto>();
    }

    public ObservableRangeCollection<ComplexCommissionDto> Items { get => _items; private set => SetProperty(() => Items, ref _items, value); }

    /// <summary>
    /// Raised by SaveCommand with the tiers the panel shows.
    /// </summary>
    public readonly OMS.Shared.Common.Weak.FastSmartWeakEvent<EventHandler<GenericEventArgs<IList<ComplexCommissionDto>>>> Saved = new();

    /// <summary>
    /// The tiers shown are the line's own objects (Update keeps the instances), so their edits
    /// already stand on the line; saving hands the edited tiers to whoever listens to Saved.
    /// </summary>
    public SimpleAsyncDelegateCommand SaveCommand => GetAsyncCommand(() => SaveCommand, Save);

    private Task Save()
    {
        Saved.Raise(this, new GenericEventArgs<IList<ComplexCommissionDto>>(Items.ToList()));
        return Task.CompletedTask;
    }

    public void Update(IEnumerable<ComplexCommissionDto> items)
    {
        // Replaces the whole collection rather than refilling it, so bindings see one change
        // instead of one per item.
        Items = new ObservableRangeCollection<ComplexCommissionDto>(items);
    }

    public void ClearData()
    {
        // Empties the collection in place, so the panel keeps the same instance it is already
        // bound to.
        Items.Clear();
    }
}
