/*
 * Runs the panel that edits an item's dimensions as a list of row view models, one dimension and
 * value each. It works in two modes: Map loads one item's existing dimensions, while InitData
 * takes an array of item ids and sets AddOnly so the rows hide values those items already have.
 * Save turns every row that has a value into one value-id array, sends it once for each item id
 * through ItemService, then closes the panel and clears its state. Can-execute refreshes travel
 * upward from row to panel to item editor.
 */
using MireDex.Client;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.Dimension;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Item;

public class DimensionsEditViewModel : DetailedPanelViewModel
{
    /// <summary>
    /// Number of blank rows a fresh panel starts with.
    /// </summary>
    private const int DefaultDisplayedRowCount = 3;
    private ObservableCollection<DimensionItemViewModel> _items;
    private readonly ItemService _itemService;
    private bool _addToDescription;
    private WeakReferenceEx<ItemEditViewModel> _parentViewModel;

    public DimensionsEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, ItemService itemService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
    }

    public DelegateCommand AddDimensionCommand => GetCommand(
        () => AddDimensionCommand,
        async () => await AddDimension());

    public DelegateCommand DeleteDimensionCommand => GetCommand(
        () => DeleteDimensionCommand,
        (DimensionItemViewModel _) => DeleteDimension(_));

    public ItemEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
    }

    public bool AddToDescription => _addToDescription;
    public ObservableCollection<DimensionItemViewModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }
    /// <summary>
    /// False when Items is null, because a null count is not equal to 0.
    /// </summary>
    public bool IsEmptyList => Items?.Count == 0;
    public long?[] ItemIds { get; private set; }
    /// <summary>
    /// Read by the rows' searches; it becomes true only at the end of InitData and is reset by
    /// ClearDataInternal.
    /// </summary>
    public bool AddOnly { get; private set; } = false;

    /// <summary>
    /// Each row is a fresh instance from the container. Its parent is set before Initialize so the
    /// row can reach the panel, and Items must already exist when this runs.
    /// </summary>
    private async Task AddDimension()
    {
        var model = DependencyLocatorBase.DependencyContainer.Resolve<DimensionItemViewModel>();
        model.ParentViewModel = this;
        await model.Initialize();
        Items.Add(model);

        RaisePropertyChanged(() => IsEmptyList);
        RaiseCanExecuteChanged();
    }

    private void DeleteDimension(DimensionItemViewModel model)
    {
        Items.Remove(model);

        RaisePropertyChanged(() => IsEmptyList);
        RaiseCanExecuteChanged();
    }

    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        ParentViewModel?.RaiseCanExecuteChangedParentViewModel();
    }

    /// <summary>
    /// A null param leaves the panel as it is. Otherwise param must be a long?[] of item ids, and
    /// the cast throws for any other type. The panel is rebuilt with three blank rows, and AddOnly
    /// is switched on only after they are added.
    /// </summary>
    protected override async Task InitData(object param)
    {
        if (param == null)
        {
            return;
        }
        ItemIds = (long?[])param;
        Items = new ObservableCollection<DimensionItemViewModel>();
        for (int i = 0; i < DefaultDisplayedRowCount; i++)
        {
            await AddDimension();
        }

        AddOnly = true;
    }

    protected override async Task<bool> InitializeInternal()
    {
        Items = new ObservableCollection<DimensionItemViewModel>();
        for (int i = 0; i < DefaultDisplayedRowCount; i++)
        {
            await AddDimension();
        }

        return await base.InitializeInternal();
    }

    /// <summary>
    /// Requires at least one row with a value and no row errors. For example, three rows with a
    /// value in one and the other two blank can be saved, because blank rows skip the required
    /// check.
    /// </summary>
    protected override bool CanSave()
    {
        if (base.CanSave() &&
                Items != null &&
                Items.Any(c => c.SelectedDimensionValue != null) &&
                Items.All(c => !c.HasErrors))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike CanSave, this does not demand a picked value; an empty list counts as valid because
    /// All is true when there are no rows.
    /// </summary>
    public bool IsValid()
    {
        if (Items == null)
        {
            return false;
        }

        return Items.All(c => !c.HasErrors);
    }

    /// <summary>
    /// Adds one row for each value of each dimension. A dimension with values A and B becomes two
    /// rows that share that dimension. Rows already in Items are kept and the new ones are
    /// appended. ItemIds becomes this single id.
    /// </summary>
    public async Task Map(long? itemId, IList<DimensionDto> model)
    {
        Items = Items ?? new ObservableCollection<DimensionItemViewModel>();
        ItemIds = new long?[] { itemId };
        foreach (var dimensionModel in model)
        {
            foreach (var c in dimensionModel.Values)
            {
                var dimensionItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<DimensionItemViewModel>();
                dimensionItemViewModel.ParentViewModel = this;
                dimensionItemViewModel.Map(dimensionModel, c);
                await dimensionItemViewModel.Initialize();
                Items.Add(dimensionItemViewModel);
            }
        }
        RaisePropertyChanged(() => IsEmptyList);
    }

    protected override async Task Save()
    {
        // If the save throws, the panel stays open.
        Wait(true);
        try
        {
            List<ItemDimensionModel> model = GetModel();
            await _itemService.SaveItemDimensionsAsync(model);
        }
        finally
        {
            Wait(false);
        }
        ClosePanel();
    }

    /// <summary>
    /// Every item id gets the same array of value ids. With items 1 and 2 and picks 11 and 12, two
    /// models are returned, each holding [11, 12].
    /// </summary>
    public List<ItemDimensionModel> GetModel()
    {
        long?[] values = Items
            .Where(c => c.SelectedDimensionValue != null)
            .Select(c => c.SelectedDimensionValue.Id)
            .ToArray();
        
        List<ItemDimensionModel> list = new List<ItemDimensionModel>();
        foreach (var id in ItemIds)
        {
            var model = new ItemDimensionModel
            {
                ItemId = id,
                Values = values
            };
            list.Add(model);
        }
        return list;
    }
    
    /// <summary>
    /// Single throws unless ItemIds holds exactly one id, which is the state Map leaves. A null
    /// ItemIds gives a null ItemId.
    /// </summary>
    public ItemDimensionModel GetSingleModel()
    {
        long?[] values = Items
            .Where(c => c.SelectedDimensionValue != null)
            .Select(c => c.SelectedDimensionValue.Id)
            .ToArray();

        var model = new ItemDimensionModel
        {
            ItemId = ItemIds?.Single(),
            Values = values
        };
       
        return model;
    }

    protected override void ClearDataInternal()
    {
        ItemIds = null;
        Items = null;
        AddOnly = false;
        RaisePropertyChanged();
    }
    
    /// <summary>
    /// Clearing after the close resets ItemIds, Items and AddOnly, so the next opening starts from
    /// nothing.
    /// </summary>
    protected override void ClosePanel()
    {
        base.ClosePanel();
        base.ClearData();
    }
}
