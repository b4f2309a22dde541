/*
 * Edits one expense row of a container load tracking record on top of
 * ContainerLoadTrackingExpenseModel. The ChartOfAccount, Amount and Memo setters write into the
 * model and then run SetExpenseField. That step starts validation when a blank row first gets
 * data, recomputes IsEmptyItem, and asks the parent to keep a blank row available and to refresh
 * its total. The parent is reached only through ParentViewModel, which can be null, so each call
 * to it is null-conditional. Account lookup is paged: a filter with Skip zero replaces Accounts,
 * and later pages are appended to it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Filter;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Models.Order;
using OMS.Utils;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Item.SellingItem;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common.Models;
using System.Linq;
using System.Linq.Expressions;
using OMS.Resources;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;
using OMS.Domain.Models.CartonCBM;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Constants;

namespace OMS.ViewModels.ContainerLoadTracking.Edit
{
    public class ContainerLoadTrackingExpenseViewModel : EditViewModel<ContainerLoadTrackingExpenseModel>, ISelectableItemViewModel
    {
        private readonly ChartOfAccountProvider _chartOfAccountProvider;
        private readonly MessageDialog _messageDialog;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _accounts;
        
        private bool _isEmptyItem;
        
        private bool _selected;
        
        /// <summary>
        /// Read through Target in ParentViewModel, which yields null while no parent has been
        /// assigned.
        /// </summary>
        private WeakReferenceEx<ContainerLoadTrackingViewModel> _parentViewModel;

        public ContainerLoadTrackingExpenseViewModel(ChartOfAccountProvider chartOfAccountProvider,
            IValidationManager validationManager, ViewParams viewParams,
            OMS.ViewModels.Core.Navigation.NavigationManager navigationManager,
            Messenger messenger,
            MessageDialog messageDialog, 
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _chartOfAccountProvider = chartOfAccountProvider;
            _messageDialog = messageDialog;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand
            =>  GetAsyncCommand(() => SearchAccountByNameCommand, SearchAccountByName);
        public DelegateCommand OpenBillCommand => GetCommand(() => OpenBillCommand, OpenBill);

        public ContainerLoadTrackingViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ContainerLoadTrackingViewModel>(value);
        }

        /// <summary>
        /// The public setter also makes the parent re-check its commands. The
        /// ISelectableItemViewModel setter below only stores and raises Selected, so a selection
        /// changed through the interface leaves the parent's commands as they were.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }
        
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> Accounts
        {
            get => _accounts;
            set
            {
                _accounts = value;
                RaisePropertyChanged(() => Accounts);
            }
        }

        /// <summary>
        /// IsDisableValidationProperty points at IsEmptyItem, so this requirement is tied to
        /// whether the row still counts as blank; Amount below uses the same rule.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
        public ChartOfAccountShortInfoDto ChartOfAccount { get => Model.ChartOfAccount; set { SetProperty(() => ChartOfAccount, () => Model.ChartOfAccount, Model, value); SetExpenseField(); } }
        public bool IsEmptyItem
        {
            get => _isEmptyItem;
            set
            {
                _isEmptyItem = value;
                RaisePropertyChanged(() => IsEmptyItem);
            }
        }
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
        public decimal? Amount { get => Model.Amount; set { SetProperty(() => Amount, () => Model.Amount, Model, value); SetExpenseField(); } }
        public string Memo { get => Model.Memo; set { SetProperty(() => Memo, () => Model.Memo, Model, value); SetExpenseField(); } }
        public NameDto Bill => Model.Bill;
        public AttentionNeededReasonDto AttentionNeededReason { get => Model.AttentionNeededReason; set { Model.AttentionNeededReason = value; RaisePropertyChanged(() => AttentionNeededReason); } }
        public bool HasAttentionNeeded => AttentionNeededReason is not null;
        public string AttentionNeededUserName => Model.AttentionNeededUserName;
        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        /// <summary>
        /// Only rows that arrive with an Id or an account start validation here; a new blank row
        /// stays unvalidated until SetExpenseField sees its first value.
        /// </summary>
        public override async Task Initialize()
        {
            await InitializeInternal();

            if (Model.Id.HasValue || Model.ChartOfAccount is not null)
            {
                InitValidationManager(false);
                ValidationManager.Enabled = DefaultValidationMode;
            }
        }
        
        /// <summary>
        /// Returns true when the page held any accounts. With Skip 0 the list is rebuilt, so a new
        /// search term starts fresh; with Skip 20 the next page is added to the existing list.
        /// </summary>
        private async Task<bool> SearchAccountByName(SearchFilterModel filter)
        {
            var result = await _chartOfAccountProvider.SearchByName(filter);
            
            if (filter.Skip == 0)
            {
                Accounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
            }
            else
            {
                Accounts.AddRange(result);
            }

            return result.Any();
        }
        
        /// <summary>
        /// Opens the Bill linked to the Expense
        /// </summary>
        private void OpenBill()
        {
            // A missing Bill, or one without an Id, has nothing to navigate to.
            if (this.Bill is null or { Id: null })
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, this.Bill.Id.Value);
        }

        private void CheckIsEmpty()
        {
            // A row counts as empty only when all four fields are blank. A Memo of only spaces
            // counts as blank, while an Amount of 0 does not.
            IsEmptyItem = ChartOfAccount is null
                          && string.IsNullOrWhiteSpace(Memo)
                          && Amount is null
                          && Bill is null;

            // Validating again after IsEmptyItem changes, and then raising ErrorsChanged, lets
            // bound controls show or drop the required-field errors that depend on it.
            this.Validate();
            RaiseErrorsChanged();
        }

        /// <summary>
        /// A field typed into a row re-checks whether it is empty; a row that stops being empty
        /// starts its validation, as a loaded row does, the trip keeps a blank row to type into
        /// and its expense total follows.
        /// </summary>
        private void SetExpenseField()
        {
            // IsEmptyItem still holds the state from before this edit, so the validation manager
            // is set up on the edit that fills a blank row, before CheckIsEmpty validates it. A
            // row cleared back to blank is set up again on its next edit.
            if (IsEmptyItem)
            {
                InitValidationManager(false);
                ValidationManager.Enabled = DefaultValidationMode;
            }
            CheckIsEmpty();
            // Both parent calls run after this row's IsEmptyItem has been updated by CheckIsEmpty.
            ParentViewModel?.CheckAddNewEmptyExpense();
            ParentViewModel?.UpdateTotal();
        }

        /// <summary>
        /// Stores and raises Selected without touching the parent; both Selected setters go through
        /// here.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}
