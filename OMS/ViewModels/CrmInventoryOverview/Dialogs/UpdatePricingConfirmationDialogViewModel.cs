/*
 * Confirmation dialog that previews a pricing update. It reads an UpdatePricingConfirmationInput
 * from the view params under "InputModel", holding three prepared lists of pricing rows (will
 * update, already match, cannot update) plus a list of item record changes. A tab index chooses
 * which list is active. RebuildVisibleRows copies either the first PreviewPageSize rows or all of
 * them into VisibleRows or VisibleItemRecordRows. Labels and counts are formatted from resource
 * strings. Confirm returns true as the dialog result and Cancel returns null.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using static OMS.Resources.Dictionary;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class UpdatePricingConfirmationDialogViewModel : BaseViewModel
{
    /// <summary>
    /// Rows shown before "view all" is used. A list of 50 rows leaves CanViewAll false, and 51
    /// makes it true.
    /// </summary>
    private const int PreviewPageSize = 50;

    /// <summary>
    /// Tab 3 switches the grid to item record changes; ActiveList never returns that list, which is
    /// why ActiveListCount special-cases this index.
    /// </summary>
    private const int ItemRecordTabIndex = 3;

    private bool _updatesItemMaster;
    private string? _title;
    private string? _subtitle;
    private IReadOnlyList<string?> _fields = new List<string?>();
    private int _selectedCount;
    private string? _ruleText;
    /// <summary>
    /// Initialisation assigns the input's header directly, so a null header from the input replaces
    /// this default.
    /// </summary>
    private string? _sourceColumnHeader = l_CrmPricingSourceColumnDefault;
    private string? _willUpdateExplanation;
    private string? _alreadyMatchesExplanation;
    private string? _cannotUpdateExplanation;
    private string? _itemRecordExplanation;
    private string? _confirmButtonLabel;

    private IReadOnlyList<PricingPreviewRowModel> _willUpdate = new List<PricingPreviewRowModel>();
    private IReadOnlyList<PricingPreviewRowModel> _alreadyMatches = new List<PricingPreviewRowModel>();
    private IReadOnlyList<PricingPreviewRowModel> _cannotUpdate = new List<PricingPreviewRowModel>();
    private IReadOnlyList<ItemRecordChangeRowModel> _itemRecordChanges = new List<ItemRecordChangeRowModel>();

    private int _activeTab; // index into the list shown in the dialog (0 = Will update ... 3 = Item Record)
    /// <summary>
    /// Reset to false at initialisation and on every tab change, so each tab opens on its first
    /// page.
    /// </summary>
    private bool _showAll;
    /// <summary>
    /// Only drives IsListExpanded; tab changes and rebuilds leave it alone.
    /// </summary>
    private bool _isListExpanded = true;

    /// <summary>
    /// Both visible collections are replaced wholesale on rebuild, so bindings follow them through
    /// the property-changed events rather than collection events.
    /// </summary>
    public ObservableCollection<ItemRecordChangeRowModel> VisibleItemRecordRows { get; private set; }
        = new ObservableCollection<ItemRecordChangeRowModel>();

    public ObservableCollection<PricingPreviewRowModel> VisibleRows { get; private set; }
        = new ObservableCollection<PricingPreviewRowModel>();

    public UpdatePricingConfirmationDialogViewModel(NavigationManager navigationManager, Messenger messenger,
        ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand ConfirmCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ConfirmCommand, Confirm);
    public DelegateCommand CancelCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelCommand, Cancel);
    public DelegateCommand ToggleListCommand => GetCommand<DelegateCommand>(() => ToggleListCommand, ToggleList);
    public DelegateCommand SelectTabCommand => GetCommand<DelegateCommand, string>(() => SelectTabCommand, SelectTab);
    public DelegateCommand ViewAllCommand => GetCommand<DelegateCommand>(() => ViewAllCommand, ViewAll);

    public string? Title => _title;
    public string? Subtitle => _subtitle;
    public bool UpdatesItemMaster => _updatesItemMaster;
    /// <summary>
    /// Joins the field names left after nulls were dropped during initialisation.
    /// </summary>
    public string FieldsJoined => StringHelper.JoinWithAnd(_fields.ToList());
    public int SelectedCount => _selectedCount;
    public string? RuleText => _ruleText;
    public string? SourceColumnHeader => _sourceColumnHeader;

    public int WillUpdateCount => _willUpdate.Count;
    public int AlreadyMatchesCount => _alreadyMatches.Count;
    public int CannotUpdateCount => _cannotUpdate.Count;

    public string? WillUpdateExplanation => _willUpdateExplanation;
    public string? AlreadyMatchesExplanation => _alreadyMatchesExplanation;
    public string? CannotUpdateExplanation => _cannotUpdateExplanation;

    /// <summary>
    /// The counts are fixed after initialisation, so these texts are refreshed only by the broad
    /// change raised there.
    /// </summary>
    public string WillUpdateTabText => string.Format(l_CrmPricingTabWillUpdate, WillUpdateCount);
    public string AlreadyMatchesTabText => string.Format(l_CrmPricingTabAlreadyMatch, AlreadyMatchesCount);
    public string CannotUpdateTabText => string.Format(l_CrmPricingTabCannotUpdate, CannotUpdateCount);

    /// <summary>
    /// Tied to the input flag only; SelectTab does not check it, so a "3" parameter opens the item
    /// record grid either way.
    /// </summary>
    public bool ShowItemRecordTab => _updatesItemMaster;
    public int ItemRecordChangeCount => _itemRecordChanges.Count;
    public string ItemRecordTabText => string.Format(l_CrmPricingTabItemRecord, ItemRecordChangeCount);
    public string? ItemRecordExplanation => _itemRecordExplanation;
    public bool IsItemRecordTab => _activeTab == ItemRecordTabIndex;
    public bool IsOfferRateTab => !IsItemRecordTab;
    public bool HasVisibleItemRecordRows => VisibleItemRecordRows.Count > 0;
    public bool ShowNoOfferRateRows => IsOfferRateTab && !HasVisibleRows;
    public bool ShowNoItemRecordRows => IsItemRecordTab && !HasVisibleItemRecordRows;

    /// <summary>
    /// With 120 rows in the active list, the text offers to view all 120; once toggled, it offers
    /// to go back to the first 50.
    /// </summary>
    public string ViewAllText => _showAll
        ? string.Format(l_CrmPricingShowFirst, PreviewPageSize)
        : string.Format(l_CrmPricingViewAll, ActiveListCount);

    public bool CanViewAll => ActiveListCount > PreviewPageSize;

    /// <summary>
    /// Counts the list the current tab shows, so CanViewAll and ViewAllText follow the item record
    /// list on tab 3.
    /// </summary>
    private int ActiveListCount => IsItemRecordTab ? _itemRecordChanges.Count : ActiveList.Count;

    public bool IsListExpanded => _isListExpanded;
    public bool IsWillUpdateTab => _activeTab == 0;
    public bool IsAlreadyMatchesTab => _activeTab == 1;
    public bool IsCannotUpdateTab => _activeTab == 2;

    /// <summary>
    /// Index 0, 3 and any other value fall back to the will-update rows.
    /// </summary>
    private IReadOnlyList<PricingPreviewRowModel> ActiveList => _activeTab switch
    {
        1 => _alreadyMatches,
        2 => _cannotUpdate,
        _ => _willUpdate,
    };

    public bool HasVisibleRows => VisibleRows.Count > 0;

    public string? ConfirmButtonLabel => _confirmButtonLabel;
    public bool ConfirmReady => true;

    /// <summary>
    /// Exactly one row uses the singular resource; zero or several use the plural format. The
    /// already-match and skipped parts are appended only when their counts are nonzero. For
    /// example, 3 to update, 2 matching and 0 skipped produce the plural text for 3 plus the
    /// already-match text for 2.
    /// </summary>
    public string ContinueText
    {
        get
        {
            var text = WillUpdateCount == 1
                ? l_CrmPricingContinueOne
                : string.Format(l_CrmPricingContinueMany, WillUpdateCount);
            if (AlreadyMatchesCount > 0)
            {
                text += string.Format(l_CrmPricingContinueAlreadyMatch, AlreadyMatchesCount);
            }

            if (CannotUpdateCount > 0)
            {
                text += string.Format(l_CrmPricingContinueSkipped, CannotUpdateCount);
            }

            return text;
        }
    }

    protected override void InitViewParamsInternal()
    {
        // Without input, every list stays empty and the dialog shows no rows.
        if (!ViewParams.HasValue<UpdatePricingConfirmationInput>("InputModel"))
        {
            return;
        }

        var input = ViewParams.Get<UpdatePricingConfirmationInput>("InputModel");
        _updatesItemMaster = input.UpdatesItemMaster;
        _fields = (input.Fields ?? new List<string?>()).Where(x => x != null).ToList();
        _title = input.Title;
        _subtitle = input.Subtitle;
        _selectedCount = input.SelectedCount;
        _ruleText = input.RuleText;
        _sourceColumnHeader = input.SourceColumnHeader;
        _willUpdateExplanation = input.WillUpdateExplanation;
        _alreadyMatchesExplanation = input.AlreadyMatchesExplanation;
        _cannotUpdateExplanation = input.CannotUpdateExplanation;
        // Null lists become empty ones, so the counts and tab texts below never see null.
        _willUpdate = input.WillUpdate ?? new List<PricingPreviewRowModel>();
        _alreadyMatches = input.AlreadyMatches ?? new List<PricingPreviewRowModel>();
        _cannotUpdate = input.CannotUpdate ?? new List<PricingPreviewRowModel>();
        _itemRecordChanges = input.ItemRecordChanges ?? new List<ItemRecordChangeRowModel>();
        _itemRecordExplanation = input.ItemRecordExplanation;
        _confirmButtonLabel = input.ConfirmButtonLabel;

        // Opens on the first non-empty offer tab. For example, 0 to update and 4 matching gives
        // tab 1. When both are empty it opens tab 2 even if that is empty too, and it never opens
        // on the item record tab.
        _activeTab = _willUpdate.Count > 0 ? 0 : (_alreadyMatches.Count > 0 ? 1 : 2);
        _showAll = false;
        _isListExpanded = true;
        // The visible rows are built before the broad change is raised, so the bindings read the
        // filled collections.
        RebuildVisibleRows();
        this.RaisePropertiesChanged();
    }

    /// <summary>
    /// Fills the collection for the active kind of tab and empties the other, so only one grid has
    /// rows. New collection instances are created each time, so both collections and every flag and
    /// text derived from them are raised afterwards.
    /// </summary>
    private void RebuildVisibleRows()
    {
        if (IsItemRecordTab)
        {
            var itemRecordItems = _showAll
                ? _itemRecordChanges
                : _itemRecordChanges.Take(PreviewPageSize);
            VisibleItemRecordRows = new ObservableCollection<ItemRecordChangeRowModel>(itemRecordItems);
            VisibleRows = new ObservableCollection<PricingPreviewRowModel>();
        }
        else
        {
            var offerRateItems = _showAll ? ActiveList : ActiveList.Take(PreviewPageSize);
            VisibleRows = new ObservableCollection<PricingPreviewRowModel>(offerRateItems);
            VisibleItemRecordRows = new ObservableCollection<ItemRecordChangeRowModel>();
        }

        RaisePropertyChanged(() => VisibleRows);
        RaisePropertyChanged(() => VisibleItemRecordRows);
        RaisePropertyChanged(() => HasVisibleRows);
        RaisePropertyChanged(() => HasVisibleItemRecordRows);
        RaisePropertyChanged(() => ShowNoOfferRateRows);
        RaisePropertyChanged(() => ShowNoItemRecordRows);
        RaisePropertyChanged(() => ViewAllText);
        RaisePropertyChanged(() => CanViewAll);
    }

    private void SelectTab(string? tab)
    {
        // The tab index arrives as a string command parameter. A non-numeric value, or the tab
        // already shown, is ignored; any other integer is taken as it stands.
        if (!int.TryParse(tab, out var index) || index == _activeTab)
        {
            return;
        }

        _activeTab = index;
        // Starting each tab on its first page keeps a long list from opening fully expanded after
        // switching.
        _showAll = false;
        RaisePropertyChanged(() => IsWillUpdateTab);
        RaisePropertyChanged(() => IsAlreadyMatchesTab);
        RaisePropertyChanged(() => IsCannotUpdateTab);
        RaisePropertyChanged(() => IsItemRecordTab);
        RaisePropertyChanged(() => IsOfferRateTab);
        // The tab flags are raised first; the rebuild then refreshes the rows and the flags that
        // depend on them.
        RebuildVisibleRows();
    }

    private void ViewAll()
    {
        // Each call flips between the first PreviewPageSize rows and the full active list.
        _showAll = !_showAll;
        RebuildVisibleRows();
    }

    /// <summary>
    /// Shows or hides the row grids.
    /// </summary>
    private void ToggleList()
    {
        _isListExpanded = !_isListExpanded;
        RaisePropertyChanged(() => IsListExpanded);
    }

    private void Confirm(BaseDialogContent dialog)
    {
        // True here, against null from Cancel, lets the caller tell the two outcomes apart.
        dialog?.DialogContainer.SetResult(true);
    }

    private void Cancel(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }
}
