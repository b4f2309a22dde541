/*
 * Edit view model for one journal entry line of a vendor credit, exposing the line's
 * chart-of-account and amount from its DTO with validation rules that tie the two fields together.
 * The owning vendor credit view model is held weakly, and each successful property change asks it
 * to re-evaluate its commands. Sync status and last sync date are read-only publicly and writable
 * only through the sync interface. The id is exposed through the id interface by forwarding to the
 * base id.
 */
using System;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.VendorCredit;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.VendorCredit.Edit;

/// <summary>
/// VendorCreditJournalEntryItemViewModel.
/// </summary>
public class VendorCreditJournalEntryItemViewModel : EditViewModel<VendorCreditJournalEntryItemDto>, ISyncEntityViewModel, IIdModel
{
    #region Fields

    private readonly SyncEntityManager _syncEntityManager;
    /// <summary>
    /// Weak reference, so ParentViewModel returns null when never set or once the parent has been
    /// collected.
    /// </summary>
    private WeakReferenceEx<VendorCreditViewModel> _parentViewModel;
    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;
    private bool _isChartOfAccountReadOnly;

    #endregion //Fields

    #region Constructors

    public VendorCreditJournalEntryItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, SyncEntityManager syncEntityManager) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
        InitValidationManager(false);
        ValidationManager.Enabled = DefaultValidationMode;
        _syncEntityManager = syncEntityManager;
    }

    #endregion //Constructors

    #region Properties

    public bool IsChartOfAccountReadOnly { get => _isChartOfAccountReadOnly; set { _isChartOfAccountReadOnly = value; RaisePropertyChanged(() => IsChartOfAccountReadOnly); } }

    public VendorCreditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<VendorCreditViewModel>(value);
    }

    public BusinessObjectType BusinessObjectType => BusinessObjectType.VendorCreditJournalEntryItem;

    /// <summary>
    /// The two rules depend on each other: a fully empty line passes, but entering only an amount
    /// makes the chart of account required, and entering only an account makes the amount required.
    /// </summary>
    public bool IsEnableValidationChartOfAccount => Amount != null;

    [RequiredRule(IsEnableValidationProperty = nameof(IsEnableValidationChartOfAccount))]
    public ChartOfAccountShortInfoDto ChartOfAccount => Model.ChartOfAccount;

    public bool IsEnableValidationAmount => ChartOfAccount != null;

    [RequiredRule(IsEnableValidationProperty = nameof(IsEnableValidationAmount))]
    public decimal? Amount => Model.Amount;

    public EntitySyncStatus SyncStatus => _syncStatus;
    /// <summary>
    /// Explicit implementation keeps the public property read-only while sync code can still set it
    /// and raise the change notification.
    /// </summary>
    EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

    public DateTime? LastSyncDate => _lastSyncDate;
    DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }

    #endregion //Properties

    #region Method

    protected override bool SetProperty(System.Linq.Expressions.Expression<Func<object>> firstExpression, System.Linq.Expressions.Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        // Only a change the base reports as applied reaches the parent, and callers that skip
        // can-execute raising also skip the parent's update.
        if (result && !skipCanExecuteRaise)
        {
            (ParentViewModel as NotificationObject)?.RaiseCanExecuteChanged();
        }
        return result;
    }

    #endregion //Method

    #region IIdModel

    long? IIdModel.Id
    {
        // Forwards straight to the base Id, with no separate storage.
        get => base.Id; set => base.Id = value;
    }

    #endregion //IIdModel
}
