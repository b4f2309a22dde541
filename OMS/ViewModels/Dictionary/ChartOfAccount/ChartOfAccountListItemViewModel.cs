/*
 * Wraps a ChartOfAccountListItemDto as one row of an account list. Every property except the sync
 * fields reads straight from Model, and Id also writes through to it.
 */
using System;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary.ChartOfAccount;

public class ChartOfAccountListItemViewModel : EditViewModel<ChartOfAccountListItemDto>, IBaseListItemModel,
    ISyncEntityViewModel
{
    #region ISyncEntityViewModel implementation

    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;

    #endregion

    #region Constructors

    public ChartOfAccountListItemViewModel( // @formatter:off
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    { // @formatter:on
    }

    #endregion

    #region Properties

    /// <summary>
    /// The setter writes into Model, so the row and its model always agree on the id.
    /// </summary>
    public long? Id
    {
        get { return Model.Id; }
        set { Model.Id = value; }
    }

    public string Name
    {
        get { return Model.Name; }
    }

    public string AccountId
    {
        get { return Model.AccountId; }
    }

    public string AccountTypeName
    {
        get => Model.AccountTypeName;
    }

    /// <summary>
    /// True for any stored default-for value, zero included; only null gives false.
    /// </summary>
    public bool IsDefaultForType
    {
        // Reads DefaultForType directly, so the row needs no conversion to the enum.
        get => Model.DefaultForType != null;
    }

    public long AccountTypeId
    {
        get => Model.AccountTypeId;
    }

    public decimal Balance
    {
        get { return Model.Balance; }
    }

    #region ISyncEntityViewModel implementation

    /// <summary>
    /// Entity type, used for entity synchronization
    /// </summary>
    public BusinessObjectType BusinessObjectType { get; set; } = BusinessObjectType.ChartOfAccounts;

    /// <summary>
    /// The sync status and last sync date live on the view model itself rather than on Model.
    /// </summary>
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

    #endregion
}
