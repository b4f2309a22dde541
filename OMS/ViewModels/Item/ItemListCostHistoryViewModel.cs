/*
 * Shows an item's cost history in a detail panel. The item and customer ids come from an input
 * model in the view parameters, InitData fetches the history through the item service, and the
 * results fill Items, NoItems and ItemName. Selecting a row opens its related transaction through
 * the navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
namespace OMS.ViewModels.Item;

public partial class ItemListCostHistoryViewModel : DetailedPanelViewModel
{
    #region Arguments

    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ItemService _itemService;

    #endregion

    #region Members

    /// <summary>
    /// Always replaced with a new collection rather than edited in place, so the SetProperty call
    /// in Items raises the change notice.
    /// </summary>
    private ObservableCollection<CostHistoryListItemDto> _items;
    private string _itemName;
    /// <summary>
    /// Set by InitViewParamsInternal and read in InitData, so view parameters must be applied
    /// before data is loaded.
    /// </summary>
    private ItemListCostHistoryInputModel _inputModel;
    private bool _noItems;

    #endregion

    #region Constructor

    public ItemListCostHistoryViewModel(IValidationManager validationManager, 
        ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, 
        ItemService itemService, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #endregion

    #region Commands

    /// <summary>
    /// The command parameter is the row's INameModel, which carries the business object type and id
    /// needed to open the document.
    /// </summary>
    public DelegateCommand OpenRelatedDocumentCommand =>
        GetCommand<DelegateCommand, INameModel>(() => OpenRelatedDocumentCommand, OpenRelatedDocument);

    #endregion

    #region Properties

    public ObservableCollection<CostHistoryListItemDto> Items
    {
        get { return _items; }
        set { SetProperty(() => Items, ref _items, value); }
    }

    public string ItemName
    {
        get { return _itemName; }
        set { SetProperty(() => ItemName, ref _itemName, value); }
    }

    public bool NoItems
    {
        get { return _noItems; }
        set { SetProperty(() => NoItems, ref _noItems, value); }
    }

    #endregion

    #region Protected Methods

    protected override void InitViewParamsInternal()
    {
        // The "InputModel" key must match the key used by whoever opens this panel.
        _inputModel = ViewParams.Get<ItemListCostHistoryInputModel>("InputModel");
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The base result is discarded, so initialization always reports success.
        await base.InitializeInternal();

        return true;
    }

    /// <summary>
    /// A customer id of 0 means no customer filter, so it is sent as null.
    /// </summary>
    protected override async Task InitData(object param)
    {
        var items = await _itemService.LoadCostHistoryForSellingItem(new ItemListCostHistoryFilter()
        {
            ItemId = _inputModel.ItemId,
            CustomerId = _inputModel.CustomerId == 0 ? null : _inputModel.CustomerId
        });

        Items = new ObservableCollection<CostHistoryListItemDto>(items);
        // Derived from the fetched list, so an empty history gives true and three rows give false.
        NoItems = items.Count == 0;
        // The header comes from the first row's code, so it stays null when there is no history.
        ItemName = items.FirstOrDefault()?.ItemCode;
    }

    /// <summary>
    /// Empties the list but does not reset NoItems.
    /// </summary>
    protected override void ClearDataInternal()
    {
        ItemName = null;
        Items = new ObservableCollection<CostHistoryListItemDto>();
    }

    /// <summary>
    /// A null selection is ignored, so the command can be invoked with no row selected.
    /// </summary>
    private void OpenRelatedDocument(INameModel model)
    {
        if (model == null)
        {
            return;
        }

        // The business object type picks which kind of transaction to open, and the id picks the
        // record.
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    #endregion
}
