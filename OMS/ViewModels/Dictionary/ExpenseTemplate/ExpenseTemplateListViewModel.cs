/*
 * Lists expense templates, filtered by name, description and, when ItemIds is set, only templates
 * that exactly match those items. Deletion asks for confirmation, deletes on the server and then
 * lets the base list finish. Add and delete messages from the messenger trigger a full refresh
 * without awaiting it. The edit dialog is opened with the first item id placed in the view
 * parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Enums;
using OMS.Models.Shared.Item.ExpenseTemplate;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Resources;

namespace OMS.ViewModels.Dictionary.ExpenseTemplate;

public class ExpenseTemplateListViewModel : ListViewModel<ExpenseTemplateListItemDto, ItemExpenseFilter, ExpenseTemplateListItemDto>
{
    #region Fields

    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly ItemExpenseTemplateService _expenseTemplateService;
    private string _name;

    private string _description;

    #endregion Fields

    #region Properties

    public string Name
    {
        get { return _name; }
        set
        {
            _name = value;
            RaisePropertyChanged(() => Name);
        }
    }

    public string Description
    {
        get { return _description; }
        set
        {
            _description = value;
            RaisePropertyChanged(() => Description);
        }
    }

    public override string NoItemsMessage
    {
        get { return OMS.Resources.Dictionary.l_expenseTemplatesNotFound; }
    }

    public IList<long?> ItemIds { get; set; }

    #endregion Properties

    #region Constructors

    public ExpenseTemplateListViewModel(
        ViewParams viewParams,
        ItemExpenseTemplateService itemExpenseTemplateService,
        NavigationExplorer navigationExplorer,
        Messenger messenger,
        NavigationManager navigationManager,
        MessageDialog messageDialog
    ) : base(viewParams, itemExpenseTemplateService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _expenseTemplateService = itemExpenseTemplateService;
    }

    #endregion Constructors

    #region Methods


    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Name = Name;
        Filter.Description = Description;
        // A null ItemIds leaves the item criteria untouched. Otherwise null entries are dropped
        // and duplicates removed, so [5, null, 5, 7] becomes [5, 7], and the search is switched to
        // exact templates only.
        if (ItemIds != null)
        {
            Filter.ItemIds = ItemIds
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .Distinct()
                .ToList();
            Filter.SearchMode = ExpenseTemplateSearchMode.OnlyExactTemplates;
        }
    }

    protected override async Task Delete()
    {
        var isConfirmed = await _messageDialog.ShowQuestionAsync(OMS.Resources.Dictionary.Delete + @"?", OMS.Resources.Dictionary.Delete + " " + OMS.Resources.Dictionary.l_expenseTemplateStatement);
        // Nothing happens unless the user confirms and a model with an Id is selected. The server
        // delete is awaited before the base delete runs.
        if (isConfirmed && SelectedModel?.Id != null)
        {
            await _expenseTemplateService.Delete(SelectedModel.Id.Value);
            await base.Delete();
        }
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        // Both handlers are registered with this view model as the recipient and only refresh the
        // list.
        Messenger.Register<ExpenseTemplateDto>(EventMessageTypes.ExpenseTemplateAdded, AddedNewModel, this);
        Messenger.Register<ExpenseTemplateDto>(EventMessageTypes.ExpenseTemplateDeleted, DeletedModel, this);
    }

    /// <summary>
    /// Search results already have the list item type, so they are returned unchanged.
    /// </summary>
    protected override IEnumerable<ExpenseTemplateListItemDto> MapSearchResultToItems(IEnumerable<ExpenseTemplateListItemDto> items)
    {
        return items;
    }


    protected override void ShowEditDialog()
    {
        // Only the first entry is passed on. It is null when ItemIds is null or empty.
        ViewParams["ItemId"] = ItemIds?.FirstOrDefault();
        _navigationExplorer.ShowExpenseTemplateEdit();
    }

    /// <summary>
    /// Only Name and Description are reset, and ItemIds stays as it is. The refresh is started but
    /// not awaited, so the returned task is complete before the data reloads.
    /// </summary>
    protected override Task ClearFilter()
    {
        Name = null;
        Description = null;
        RefreshData().Forget();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The message payload is ignored, and the whole list is reloaded instead.
    /// </summary>
    private void AddedNewModel(ExpenseTemplateDto value)
    {
        RefreshData().Forget();
    }

    private void DeletedModel(ExpenseTemplateDto value)
    {
        RefreshData().Forget();
    }
    #endregion Methods
}
