/*
 * Backs the form that edits one chart-of-account entry. InitializeInternal loads the account
 * types. When the view parameters carry an Id, it also loads the stored account and works out the
 * selected type, the default-for choice, the bank flag and whether the type may be changed. The
 * Name and AccountId setters write straight into Model and start server uniqueness checks without
 * waiting for them. The results land in IsNameUnique and IsAccountIdUnique, which the
 * ServerUniqueRule attributes read. SaveModelAsync copies the type and default-for selections back
 * into Model before storing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary.ChartOfAccount;

public class ChartOfAccountEditViewModel : EditViewModel<ChartOfAccountListItemDto>, ISyncEntityViewModel, IIdModel
{
    #region Fields

    private readonly ChartOfAccountService _service;
    private readonly SyncEntityManager _syncEntityManager;

    /// <summary>
    /// Holds the default-for choice as a nullable enum, while the model keeps it as a nullable int.
    /// InitializeInternal and SaveModelAsync convert between the two.
    /// </summary>
    private DefaultChartOfAccountTypes? _defaultForType;

    private IList<ChartOfAccountTypeDto> _accountTypes;
    private ChartOfAccountTypeDto _selectedAccountType;

    /// <summary>
    /// Filled in by ValidateNameUnique and read by the ServerUniqueRule on Name through
    /// IsUniqueProperty. It stays false until a check finishes.
    /// </summary>
    private bool _isNameUnique;
    private bool _isBankAccount;
    private bool _isAccountIdUnique;
    private bool _isActionRuleRequired;

    #endregion
    #region ISyncEntityViewModel implementation

    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;

    #endregion
    #region Constructors

    public ChartOfAccountEditViewModel( // @formatter:off
        IValidationManager validationManager,
        ChartOfAccountService service,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        SyncEntityManager syncEntityManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    { // @formatter:on
        _service = service;
        _syncEntityManager = syncEntityManager;
    }

    #endregion

    #region Properties

    public IList<ChartOfAccountTypeDto> AccountTypes
    {
        get => _accountTypes;
        set => _accountTypes = value;
    }

    [RequiredRule(Order = 0)]
    public ChartOfAccountTypeDto SelectedAccountType
    {
        get => _selectedAccountType;
        set => SetProperty(() => SelectedAccountType, ref _selectedAccountType, value);
    }

    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, ErrorMessage = "Name is not unique.", IsUniqueProperty = nameof(IsNameUnique))]
    public string Name
    {
        get { return Model.Name; }
        set
        {
            // Model is updated first, so the check that follows tests the new value. Forget lets
            // the setter return without waiting for the server.
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateNameUnique().Forget();
        }
    }

    public bool IsDefaultForCash
    {
        get { return Model.IsDefaultForCash; }
    }

    public bool IsDefaultForCheck
    {
        get { return Model.IsDefaultForCheck; }
    }

    public bool IsDefaultForCreditCard
    {
        get { return Model.IsDefaultForCreditCard; }
    }

    public bool IsTransferVendor
    {
        get { return Model.IsTransferVendor; }
    }

    [ServerUniqueRule(Order = 0, ErrorMessage = "Account Number is not unique.", IsUniqueProperty = nameof(IsAccountIdUnique))]
    public string AccountId
    {
        get { return Model.AccountId; }
        set
        {
            SetProperty(() => AccountId, () => Model.AccountId, Model, value);
            ValidateAccountIdUnique().Forget();
        }
    }

    /// <summary>
    /// The required check applies only while IsActionRuleRequired is true; otherwise an empty
    /// default-for choice passes.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsActionRuleRequired))]
    public DefaultChartOfAccountTypes? SelectedActionType
    {
        get { return _defaultForType; }
        set => SetProperty(() => SelectedActionType, ref _defaultForType, value);
    }

    public bool IsActionRuleRequired
    {
        get => _isActionRuleRequired;
    }

    public bool IsBankAccount
    {
        get => _isBankAccount;
        set => _isBankAccount = value;
    }

    public bool IsNameUnique
    {
        get => _isNameUnique;
        set => _isNameUnique = value;
    }

    public bool IsAccountIdUnique
    {
        get => _isAccountIdUnique;
        set => _isAccountIdUnique = value;
    }

    #region ISyncEntityViewModel implementation

    /// <summary>
    /// Entity type, used for entity synchronization
    /// </summary>
    public BusinessObjectType BusinessObjectType { get; set; } = BusinessObjectType.ChartOfAccounts;

    public EntitySyncStatus SyncStatus
    {
        get => _syncStatus;
        set => _syncStatus = value;
    }

    public DateTime? LastSyncDate
    {
        get => _lastSyncDate;
        set => _lastSyncDate = value;
    }

    #endregion

    public decimal Balance
    {
        get { return Model.Balance; }
    }

    public bool EnableAccountType { get; set; }

    #endregion
    #region Private methods

    protected override void InitViewParamsInternal()
    {
        Id = ViewParams.Get<long?>(nameof(Id));
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Wait() here and Wait(false) after the sync status load bracket the whole loading
        // sequence.
        Wait();
        var accountTypes = await _service.LoadChartOfAccountTypes();
        AccountTypes = accountTypes.ToList();
        // A null Id means a new account: no model is fetched, so SelectedAccountType stays null.
        if (Id != null)
        {
            Model = await _service.Get(Id.Value);
            // The stored int maps onto the enum; a null DefaultForType gives a null
            // SelectedActionType.
            SelectedActionType = (DefaultChartOfAccountTypes?)Model.DefaultForType;

            // If no loaded type has the model's AccountTypeId, the selection is null.
            SelectedAccountType = accountTypes.FirstOrDefault(x => x.Id == Model.AccountTypeId);

            // Runs both checks on the loaded values, so the uniqueness flags reflect the stored
            // data instead of their initial false.
            ValidateNameUnique().Forget();
            ValidateAccountIdUnique().Forget();
        }

        // The pattern is also true when SelectedAccountType is null, so a new account or any type
        // other than receivable or payable enables the type choice. For receivable or payable,
        // EnableAccountType keeps its default of false.
        if (SelectedAccountType is not
            {
                Type: DefaultAccountTypes.AccountsReceivable or DefaultAccountTypes.AccountsPayable
            }) EnableAccountType = true;

        // The null-conditional gives false when no type is selected.
        IsBankAccount = SelectedAccountType?.Type == DefaultAccountTypes.Bank;

        await _syncEntityManager.LoadStatus(this);
        Wait(false);

        return true;
    }

    /// <summary>
    /// Stores the account with the type and default-for choices of the form, and takes the stored
    /// id onto the model.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // Expects a selected type with an Id; calling .Value on a null Id throws
        // InvalidOperationException.
        Model.AccountTypeId = SelectedAccountType.Id.Value;
        Model.DefaultForType = (int?)SelectedActionType;
        // The id returned by Save is written back, so later uniqueness checks send the stored id.
        Model.Id = await _service.Save(Model);
        NavigationManager.ReloadData(this);

        return true;
    }

    private async Task ValidateNameUnique()
    {
        // An empty name counts as unique, so only the RequiredRule reports it. This branch returns
        // before RaiseCanExecuteChanged.
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
            Validate(() => Name);
            return;
        }

        IsNameUnique = await _service.NameUnique(Model.Id, Name);
        Validate(() => Name);
        // Raised after the server answer, so commands that depend on validity re-check.
        RaiseCanExecuteChanged();
    }

    private async Task ValidateAccountIdUnique()
    {
        // An empty account number counts as unique, and AccountId has no required rule.
        if (string.IsNullOrEmpty(AccountId))
        {
            IsAccountIdUnique = true;
            Validate(() => AccountId);
            return;
        }

        IsAccountIdUnique = await _service.AccountIdUnique(Model.Id, AccountId);
        Validate(() => AccountId);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The explicit interface implementation forwards to the base Id in both directions.
    /// </summary>
    long? IIdModel.Id
    {
        get => Id;
        set => Id = value;
    }

    #endregion
}
