/*
 * Edits one commission rule in a dialog. InitializeInternal copies the rule passed as "InputModel"
 * into the dialog's fields, four search commands fill paged pick lists for user group, user,
 * category and item, and Save writes the edited values back to that rule. Before writing, Save
 * looks for a rule with the same key both in the parent's local list and on the server. If either
 * exists, the user must confirm an override; the local duplicate is then deleted and the server
 * rule's id queued for deletion. Validation attributes on the rule properties decide HasErrors,
 * which gates the save command.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.UserGroup;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.User;
using OMS.Remote.Services.CommissionSettings;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Commission.Dialogs;

public class EditCommissionRuleDialogViewModel : ValidationViewModel
{
    private readonly UserGroupService _userGroupService;
    private readonly CategoryService _categoryService;
    private readonly UserService _userService;
    private readonly ItemService _itemService;
    private readonly CommissionService _commissionService;
    private readonly MessageDialog _messageDialog;

    //Input View Params
    private CommissionSettingsRuleItemViewModel _viewModel;

    // User Group
    private UserGroupDto _userGroup;
    /// <summary>
    /// Each pick-list collection is replaced when its search asks for the first page and appended
    /// to on later pages.
    /// </summary>
    private ObservableRangeCollection<UserGroupDto> _userGroups;

    // User
    private UserDto _user;
    private ObservableRangeCollection<UserDto> _users;

    // Category
    private CategoryDto _category;
    private ObservableRangeCollection<CategoryDto> _categories;

    // Item
    private NameDto _selectedItem;
    private ObservableRangeCollection<NameDto> _items;

    // Rule
    private decimal? _value;
    private CommissionType? _commissionType;
    private decimal? _startProfitPercent;
    private decimal? _upToProfitPercent;
    private CommissionBase? _commissionBase;
    private bool _excludeMainSalesRepWithAltSalesRep;

    public EditCommissionRuleDialogViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
        UserGroupService userGroupService, CategoryService categoryService, UserService userService, ItemService itemService, CommissionService commissionService, MessageDialog messageDialog)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _userGroupService = userGroupService;
        _categoryService = categoryService;
        _userService = userService;
        _itemService = itemService;
        _commissionService = commissionService;
        _messageDialog = messageDialog;
    }

    /// <summary>
    /// All four search commands follow one paging pattern and return whether the requested page had
    /// any rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchUserGroupsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUserGroupsByNameCommand, SearchUserGroupsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchCategoriesByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCategoriesByNameCommand, SearchCategoriesByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByName);

    /// <summary>
    /// The command takes the hosting window so Save can close it; CanSave decides whether it is
    /// enabled.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveCommand, Save, CanSave);

    public UserGroupDto UserGroup
    {
        get => _userGroup;
        set => SetProperty(ref _userGroup, value);
    }
    public ObservableRangeCollection<UserGroupDto> UserGroups
    {
        get => _userGroups;
        set => SetProperty(ref _userGroups, value);
    }

    public UserDto User
    {
        get => _user;
        set => SetProperty(ref _user, value);
    }
    public ObservableRangeCollection<UserDto> Users
    {
        get => _users;
        set => SetProperty(ref _users, value);
    }

    public CategoryDto Category
    {
        get => _category;
        set => SetProperty(ref _category, value);
    }
    public ObservableRangeCollection<CategoryDto> Categories
    {
        get => _categories;
        set => SetProperty(ref _categories, value);
    }

    public NameDto SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }
    public ObservableRangeCollection<NameDto> Items
    {
        get => _items;
        set => SetProperty(ref _items, value);
    }

    [RequiredRule]
    public CommissionType? CommissionType
    {
        get => _commissionType;
        set => SetProperty(() => CommissionType, ref _commissionType, value);
    }
    [RequiredRule]
    public decimal? Value
    {
        get => _value;
        set => SetProperty(() => Value, ref _value, value);
    }
    /// <summary>
    /// Percent commissions skip the required check on CommissionBase; for any other type, and while
    /// no type is chosen, CommissionBase is required.
    /// </summary>
    public bool DisableCommissionBaseValidation => CommissionType == Shared.Common.Enums.CommissionRules.CommissionType.Percent;

    [RequiredRule(IsDisableValidationProperty = nameof(DisableCommissionBaseValidation))]
    public CommissionBase? CommissionBase
    {
        get => _commissionBase;
        set => SetProperty(() => CommissionBase, ref _commissionBase, value);
    }
    /// <summary>
    /// The two profit bounds are required together: setting either one makes the other required,
    /// and leaving both empty passes. For example, UpToProfitPercent 20 with StartProfitPercent
    /// empty fails the required rule on StartProfitPercent.
    /// </summary>
    public bool StartProfitPercentValidationEnabled => UpToProfitPercent.HasValue;

    /// <summary>
    /// Checks are ranked 0 to 2: required when enabled, not below 0, and not above
    /// UpToProfitPercent, so a start of 30 with an up-to of 20 fails the third check.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(StartProfitPercentValidationEnabled))]
    [NumericMinValueRule(Order = 1, MinValue = 0)]
    [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(UpToProfitPercent))]
    public decimal? StartProfitPercent
    {
        get => _startProfitPercent;
        set => SetProperty(() => StartProfitPercent, ref _startProfitPercent, value);
    }
    public bool UpToProfitPercentValidationEnabled => StartProfitPercent.HasValue;

    /// <summary>
    /// Capped at 100 and required whenever StartProfitPercent has a value.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(UpToProfitPercentValidationEnabled))]
    [NumericMaxValueRule(Order = 1, MaxValue = 100)]
    public decimal? UpToProfitPercent
    {
        get => _upToProfitPercent;
        set => SetProperty(() => UpToProfitPercent, ref _upToProfitPercent, value);
    }
    public bool ExcludeMainSalesRepWithAltSalesRep
    {
        get => _excludeMainSalesRepWithAltSalesRep;
        set => SetProperty(ref _excludeMainSalesRepWithAltSalesRep, value);
    }

    #region Overrides

    /// <summary>
    /// InputModel is optional here; without it _viewModel stays null and InitializeInternal copies
    /// nothing.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<CommissionSettingsRuleItemViewModel>("InputModel"))
        {
            _viewModel = ViewParams.Get<CommissionSettingsRuleItemViewModel>("InputModel");
        }
    }
    protected override async Task<bool> InitializeInternal()
    {
        bool result = await base.InitializeInternal();

        if (_viewModel is not null)
        {
            // New DTOs carrying only Id and Name are created, so the dialog does not hold the
            // rule's own objects; the rule gets the edited values only when Save assigns them.
            if (_viewModel.UserGroup is not null)
            {
                UserGroup = new UserGroupDto{ Id = _viewModel.UserGroup.Id, Name = _viewModel.UserGroup.Name };
            }

            if (_viewModel.User is not null)
            {
                User = new UserDto{ Id = _viewModel.User.Id, Name = _viewModel.User.Name };
            }

            if (_viewModel.Category is not null)
            {
                Category = new CategoryDto{ Id = _viewModel.Category.Id, Name = _viewModel.Category.Name };
            }

            if (_viewModel.Item is not null)
            {
                SelectedItem = new NameDto {Id = _viewModel.Item.Id, Name = _viewModel.Item.Name };
            }

            // The rule values go straight into the backing fields, so the setters and SetProperty
            // are not called for them.
            _value = _viewModel.Value;
            _commissionBase = _viewModel.CommissionBase;
            _commissionType = _viewModel.CommissionType;
            _startProfitPercent = _viewModel.StartProfitPercent;
            _upToProfitPercent = _viewModel.UpToProfitPercent;
            _excludeMainSalesRepWithAltSalesRep = _viewModel.ExcludeMainSalesRepWithAltSalesRep;
        }

        return result;
    }

    #endregion

    private async Task<bool> SearchUserGroupsByName(SearchFilterModel filter)
    {
        var data = await _userGroupService.Search(new UserGroupFilter
        {
            Name = filter.Search,
            Take = filter.Take,
            Skip = filter.Skip,
            OrderDirection = filter.OrderDirection,
            OrderBy = filter.OrderBy,
            Query = filter.Query,
        });

        // Skip 0 marks a new search, so the list is rebuilt; any other Skip appends the next page
        // to the existing list.
        if (filter.Skip == 0)
        {
            UserGroups = new ObservableRangeCollection<UserGroupDto>(data);
        }
        else
        {
            UserGroups.AddRange(data);
        }

        return data.Count > 0;
    }

    private async Task<bool> SearchUsersByName(SearchFilterModel filter)
    {
        var data = await _userService.SearchDto(new UserFilter
        {
            Name = filter.Search,
            Take = filter.Take,
            Skip = filter.Skip,
            OrderDirection = filter.OrderDirection,
            OrderBy = filter.OrderBy,
            Query = filter.Query,
        });

        if (filter.Skip == 0)
        {
            Users = new ObservableRangeCollection<UserDto>(data);
        }
        else
        {
            Users.AddRange(data);
        }

        return data.Count > 0;
    }

    private async Task<bool> SearchCategoriesByName(SearchFilterModel filter)
    {
        // Same paging pattern as the user group and user searches, against the category service.
        var data = await _categoryService.Search(new CategoriesFilter()
        {
            Name = filter.Search,
            Take = filter.Take,
            Skip = filter.Skip,
            OrderDirection = filter.OrderDirection,
            OrderBy = filter.OrderBy,
            Query = filter.Query,
        });

        if (filter.Skip == 0)
        {
            Categories = new ObservableRangeCollection<CategoryDto>(data);
        }
        else
        {
            Categories.AddRange(data);
        }
        return data.Count > 0;
    }

    private async Task<bool> SearchItemsByName(SearchFilterModel filter)
    {
        var data = await _itemService.Search(new ItemFilter
        {
            Name = filter.Search,
            Take = filter.Take,
            Skip = filter.Skip,
            OrderDirection = filter.OrderDirection,
            OrderBy = filter.OrderBy,
            Query = filter.Query,
        });
        
        // Item results are reduced to Id and Name pairs so the list holds the same NameDto type as
        // SelectedItem.
        var mapped = data.Select(x => new NameDto { Id = x.Id, Name = x.Name }).ToList();
        
        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<NameDto>(mapped);
        }
        else
        {
            Items.AddRange(mapped);
        }

        return mapped.Count > 0;
    }

    /// <summary>
    /// The window argument is not used; only the validation state decides.
    /// </summary>
    private bool CanSave(BaseChildControl window)
        => !HasErrors && !HasUnhandledErrors;

    private async Task<bool> Save(BaseChildControl window)
    {
        // Finds another rule in the parent list with the same user, group, category, item and
        // profit range, leaving out the rule being edited; value, type and base are not compared.
        // A null on both sides counts as a match, because the null-conditional gives null and null
        // == null, so two rules with no user and no category but the same group are equal here.
        var existingLocal = _viewModel.ParentViewModel.Items.FirstOrDefault(x => x.User?.Id == User?.Id
             && x.UserGroup?.Id == UserGroup?.Id
             && x.Category?.Id == Category?.Id
             && x.StartProfitPercent == StartProfitPercent
             && x.UpToProfitPercent == UpToProfitPercent
             && x.Item?.Id == SelectedItem?.Id
             && x != _viewModel);

        // The server is asked for a stored rule with the same key, and the id of the rule being
        // edited is passed along with it.
        long? existingServer = await _commissionService.GetExistingRule(_viewModel.Id, UserGroup?.Id, User?.Id, Category?.Id, SelectedItem?.Id, StartProfitPercent, UpToProfitPercent);

        // A match in either place needs confirmation; declining returns false with nothing changed
        // and the dialog still open.
        if (existingLocal is not null || existingServer.HasValue)
        {
            if (!OverrideRuleUserAnswer())
            {
                return false;
            }
        }

        // The local duplicate is always removed once the override is accepted, whether or not the
        // server also holds it.
        if (existingLocal is not null)
        {
            if (existingLocal.Id == existingServer)
            {
                // This way it will be removed from list of rules deleted before this working session. So it will not be marked as deleted.
                existingServer = null;
            }

            _viewModel.ParentViewModel.DeleteRule(existingLocal);
        }

        // Reached when the server match is not the local duplicate just removed; its id is queued
        // on the parent for deletion.
        if (existingServer is not null)
        {
            _viewModel.ParentViewModel.DeletedItemIds.Add((long)existingServer);
        }

        // The edited values are written onto the rule being edited; Item gets a fresh NameDto
        // instead of the dialog's selected instance.
        _viewModel.Model.User = User;
        _viewModel.Model.UserGroup = UserGroup;
        _viewModel.Model.Category = Category;
        _viewModel.Model.Item = SelectedItem is null ? null : new NameDto(SelectedItem.Id, SelectedItem.Name);
        _viewModel.CommissionType = CommissionType;
        _viewModel.Value = Value;
        _viewModel.CommissionBase = CommissionBase;
        _viewModel.StartProfitPercent = StartProfitPercent;
        _viewModel.UpToProfitPercent = UpToProfitPercent;
        _viewModel.ExcludeMainSalesRepWithAltSalesRep = ExcludeMainSalesRepWithAltSalesRep;

        // Raised once, after every value is written, because the Model members and several
        // properties were assigned without going through the dialog's bindings.
        _viewModel.RaisePropertiesChanged();

        // Closed with IsCancel false, which marks the edit as confirmed for the caller.
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false });

        return true;
    }

    /// <summary>
    /// Only a Yes answer returns true; any other result counts as declining.
    /// </summary>
    private bool OverrideRuleUserAnswer()
    {
        return _messageDialog.Show("Such rule already exists. Do you want override it?", MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
    }
}
