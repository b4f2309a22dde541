/*
 * Wraps one journal entry line of a bill for editing. The account and amount are read straight
 * from the model, and each is required only while the other is filled. So an empty line passes
 * validation, while a line with an amount of 100 and no account fails on the account. Successful
 * property changes also make the parent bill re-evaluate its commands. Sync status and last sync
 * date are read-only to callers and are written only through the sync interface.
 */
namespace OMS.ViewModels.Bill.Edit;
using System;
using System.Linq.Expressions;
using Shared = OMS.Shared.Common.Enums;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Bill;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Bill.Edit;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using ShortInfo = OMS.Models.Shared.ChartOfAccount.ChartOfAccountShortInfoDto;


/// <summary>
/// Класс описывает модель представления журнальника чека.
/// </summary>
public class BillJournalEntryItemViewModel
    : EditViewModel<BillJournalEntryItemDto>, ISyncEntityViewModel, IIdModel
{
    #region Приватные поля

    private readonly SyncEntityManager _syncEntityManager;

    private WeakReferenceEx<BillViewModel> _parentViewModel;

    private EntitySyncStatus _syncStatus;

    private DateTime? _lastSyncDate;

    private bool _isChartOfAccountReadOnly;
    #endregion

    #region Конструктор

    /// <summary>
    /// Конструктор класса <see cref="BillJournalEntryItemViewModel"/>.
    /// </summary>
    public BillJournalEntryItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, SyncEntityManager syncEntityManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        InitValidationManager(false);

        /* Отключаем автоматическую валидацию.
           * При валидации всего окна чека, все его элементы будут заранее проверены.*/
        ValidationManager.Enabled = DefaultValidationMode;

        _syncEntityManager = syncEntityManager;
    }
    #endregion

    #region Реализация интерфейса

    #region ISyncEntityViewModel

    /// <inheritdoc/>
    public bool IsChartOfAccountReadOnly { get => _isChartOfAccountReadOnly; set { _isChartOfAccountReadOnly = value; RaisePropertyChanged(() => IsChartOfAccountReadOnly); } }

    /// <summary>
    /// Ссылка на экземпляр модели представления чека
    /// </summary>
    public BillViewModel ParentViewModel
    {
        // Returns null when no parent has been assigned yet, so callers must tolerate a missing
        // parent.
        get => _parentViewModel?.Target;
        // Each assignment, including null, creates a new wrapper, replacing whatever parent was
        // held before.
        set => _parentViewModel = new WeakReferenceEx<BillViewModel>(value);
    }
    /// <inheritdoc/>
    public BusinessObjectType BusinessObjectType => BusinessObjectType.JournalEntryBillItem;
    #endregion

    #endregion

    #region Защищённые методы

    /// <inheritdoc/>
    protected override bool SetProperty(
        Expression<Func<object>> firstExpression,
        Expression<Func<object>> secondExpression,
        object obj,
        object value,
        bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        // The base implementation decides whether the value actually changed; its result drives
        // the extra notification below.
        var result = base.SetProperty(
            firstExpression,
            secondExpression,
            obj,
            value,
            skipPropertyRaise,
            skipCanExecuteRaise);

        // The parent bill is notified only after a real change that does not skip command refresh,
        // so its commands follow edits made in any of its lines.
        if (result && !skipCanExecuteRaise)
            ParentViewModel?.RaiseCanExecuteChanged();

        // The base result is passed through unchanged, so callers see the same outcome as without
        // the override.
        return result;
    }
    #endregion

    #region Свойства

    #region Открытые свойства

    #region ISyncEntityViewModel

    /// <summary>
    /// Индикатор активации валидации в <see cref="ChartOfAccount"/>.
    /// </summary>
    public bool IsEnableValidationChartOfAccount => Amount.HasValue;

    /// <summary>
    /// План счетов.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(IsEnableValidationChartOfAccount))]
    public ShortInfo ChartOfAccount => Model.ChartOfAccount;

    /// <summary>
    /// Индикатор активации валидации в <see cref="Amount"/>.
    /// </summary>
    public bool IsEnableValidationAmount => ChartOfAccount is not null;

    /// <summary>
    /// Сумма.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(IsEnableValidationAmount))]
    public decimal? Amount => Model.Amount;

    /// <inheritdoc/>
    public EntitySyncStatus SyncStatus => _syncStatus;
    /// <summary>
    /// This explicit setter is the only shown way to change the status, and it raises the
    /// notification under the public property's name so bindings refresh.
    /// </summary>
    EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

    /// <inheritdoc/>
    public DateTime? LastSyncDate => _lastSyncDate;
    /// <summary>
    /// Same pattern as the status: it is written through the interface and announced under the
    /// public read-only property.
    /// </summary>
    DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }
    #endregion
    #endregion

    #region IIdModel

    /// <summary>
    /// The identifier is exposed to IIdModel by delegating both ways to the base Id property.
    /// </summary>
    long? IIdModel.Id
    {
        get => Id;
        set => Id = value;
    }
    #endregion

    #endregion
}
