/*
 * Wraps a deposit list model for display in a list. It exposes the deposit's fields read-only,
 * tracks selection and sync state, and opens linked documents through the navigation helper. Sync
 * status and last sync date are read-only in public; only the explicit ISyncEntityViewModel
 * setters change them and raise notifications. SetSelection and SelectInternal change selection
 * without telling the parent, while the ISelectableItemViewModel setter also asks the parent list
 * to refresh its commands. The parent is held weakly, so ParentViewModel can return null.
 */
using OMS.Models.Shared.Deposit;
using MireDex.Client.ViewModels;
using System;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using MireDex.Client.Commands;
using System.Linq.Expressions;
using OMS.Shared.Common.Models;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.ChartOfAccount;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Deposit
{
    public class DepositListItemViewModel : NotificationObject<DepositListItemModel>, IBaseListItemModel, IIdModel, ISyncEntityViewModel, ISelectableChildViewModel<DepositListViewModel>, ISelectableItemViewModel
    {
        /// <summary>
        /// A weak reference, so the item does not keep its parent list alive and reads can yield
        /// null.
        /// </summary>
        private WeakReferenceEx<DepositListViewModel> _parentViewModel;
        private bool _selected;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public DepositListItemViewModel(ITransactionNavigationHelper transactionNavigationHelper)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        public DepositListViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<DepositListViewModel>(value); }
        }

        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false);
        }

        #region IBaseListItemModel

        public BusinessObjectType BusinessObjectType
        {
            get { return BusinessObjectType.Deposit; }
        }

        public EntitySyncStatus SyncStatus
        {
            get { return _syncStatus; }
        }
        /// <summary>
        /// This explicit setter is the only writer of _syncStatus. It notifies under SyncStatus so
        /// bindings to the read-only public property refresh.
        /// </summary>
        EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

        public DateTime? LastSyncDate
        {
            get { return _lastSyncDate; }
        }

        public bool Selected
        {
            get { return _selected; }
        }
        DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }
        /// <summary>
        /// Unlike a direct SetSelection call, this path also calls RaiseCanExecuteChanged on the
        /// parent so its selection-dependent commands re-check. That step is skipped once the
        /// parent is gone.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }

        #endregion IBaseListItemModel

        #region IModel

        public long? Id
        {
            get { return Model.Id; }
            // The setter ignores its value; Id is always read from the wrapped model.
            set { }
        }

        public string Number
        {
            get { return Model.Number; }
        }

        public decimal? TotalAmount
        {
            get { return Model.TotalAmount; }
        }

        public DateTime? Date
        {
            get { return Model.Date; }
        }

        public long? SourceId
        {
            get { return Model.SourceId; }
        }

        public ChartOfAccountShortInfoDto ToChartOfAccount
        {
            get { return Model.ToChartOfAccount; }
        }

        #endregion IModel

        #region Open document

        private void OpenLinkedDocument(INameModel model)
        {
            // Does nothing when the command parameter is null or has no Id.
            if (model?.Id == null) return;
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        #endregion Open document

        #region Selection

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false);
        }

        #endregion Selection
    }
}
