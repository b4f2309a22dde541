/*
 * Backs a form that records a transfer between two chart-of-account entries, keeping a
 * FundTransferModel in step with the bound properties. Choosing an account on either side writes
 * its Id into the model and starts a balance lookup for that side. Each side's search leaves out
 * whichever account the other side holds and clears the other side's result list. Validation
 * attributes gate CanSave, and Save refuses matching accounts before passing the model to the
 * service and calling Cancel on the window. A new model starts with the current local time as its
 * transfer date.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.FundTransfer;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services.ChartOfAccount;
using OMS.ViewModels.Core.Navigation;


namespace OMS.ViewModels.FundTransfer
{
    using Dictionary = OMS.Resources.Dictionary;
    public class FundTransferViewModel : EditViewModel<FundTransferModel>
    {
        private readonly ChartOfAccountService _chartOfAccountService;
        private readonly MessageDialog _messageDialog;

        /// <summary>
        /// The selected accounts live here rather than in the model, which only receives their Ids.
        /// </summary>
        private ChartOfAccountShortInfoDto _fromChartOfAccount;
        private ChartOfAccountShortInfoDto _toChartOfAccount;

        /// <summary>
        /// Latest balance loaded for each side. It is null when nothing is selected there, and it
        /// keeps the previous value until a new lookup completes.
        /// </summary>
        private decimal? _fromAccountBalance;
        private decimal? _toAccountBalance;

        private long? _selectedChartOfAccountId;

        public FundTransferViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            ChartOfAccountService chartOfAccountService,
            MessageDialog messageDialog,
            NavigationManager navigationManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _chartOfAccountService = chartOfAccountService;
            _messageDialog = messageDialog;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchFromChartOfAccountsCommand =>
            GetAsyncCommand(() => this.SearchFromChartOfAccountsCommand, SearchFromChartOfAccounts);

        public AsyncDelegateCommand<SearchFilterModel> SearchToChartOfAccountsCommand =>
            GetAsyncCommand(() => this.SearchToChartOfAccountsCommand, SearchToChartOfAccounts);

        [RequiredRule(Order = 0)]
        public DateTime? TransferDate
        {
            get { return Model.TransferDate; }
            set { SetProperty(() => TransferDate, () => Model.TransferDate, Model, value); }
        }

        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto FromChartOfAccount
        {
            get
            {
                return _fromChartOfAccount;
            }
            set
            {
                SetProperty(() => FromChartOfAccount, ref _fromChartOfAccount, value);
                // A cleared selection stores 0 rather than null in the model's account Id.
                Model.FromChartOfAccountId = value?.Id ?? 0;
                // Starts the balance lookup without awaiting it, so the setter returns before
                // FromAccountBalance changes.
                UpdateFromAccountBalance(value?.Id);
            }
        }

        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto ToChartOfAccount
        {
            get
            {
                return _toChartOfAccount;
            }
            set
            {
                SetProperty(() => ToChartOfAccount, ref _toChartOfAccount, value);
                // Same handling as FromChartOfAccount: a null selection writes 0 and clears
                // ToAccountBalance.
                Model.ToChartOfAccountId = value?.Id ?? 0;
                UpdateToAccountBalance(value?.Id);
            }
        }

        /// <summary>
        /// Required is checked first, then a minimum of 1.0 / 1000 = 0.001. An amount such as
        /// 0.0005 falls below that minimum and shows the "more than 0" message.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NumericMinValueRule(Order = 1, ErrorMessage = "Value should be more than 0.", MinValue = 1.0 / 1000)]
        public decimal? Amount
        {
            get { return Model.Amount; }
            set { SetProperty(() => Amount, () => Model.Amount, Model, value); }
        }

        [StringLengthRule(255)]
        public string Memo
        {
            get { return Model.Memo; }
            set { SetProperty(() => Memo, () => Model.Memo, Model, value); }
        }

        public decimal? FromAccountBalance
        {
            get { return _fromAccountBalance; }
            set { _fromAccountBalance = value; RaisePropertyChanged(nameof(FromAccountBalance)); }
        }

        public decimal? ToAccountBalance
        {
            get { return _toAccountBalance; }
            set { _toAccountBalance = value; RaisePropertyChanged(nameof(ToAccountBalance)); }
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> FromChartOfAccounts { get; set; }
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ToChartOfAccounts { get; set; }

        protected override void InitViewParamsInternal()
        {
            _selectedChartOfAccountId = ViewParams.Get<long?>("Id") ;
        }

        private async Task<bool> SearchFromChartOfAccounts(SearchFilterModel filter)
        {
            // Searches by name and drops the account chosen as To, so the same account is not
            // offered on both sides. With no To account, ToChartOfAccount?.Id is null and nothing
            // is dropped.
            var chartOfAccounts = (await _chartOfAccountService.SearchByName(filter, false)).Where(ac => ToChartOfAccount?.Id != ac.Id).ToList();

            // A Skip of 0 starts a new list, and any later page is appended to the existing one.
            if (filter.Skip == 0)
                FromChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(chartOfAccounts);
            else
                FromChartOfAccounts.AddRange(chartOfAccounts);
            // Only one result list is filled at a time, so the To list is cleared. Both changes
            // are announced because the collection properties have plain auto setters that raise
            // nothing.
            ToChartOfAccounts = null;
            RaisePropertyChanged(nameof(ToChartOfAccounts));
            RaisePropertyChanged(nameof(FromChartOfAccounts));


            // Reports whether this page had any accounts left after the exclusion. For example, a
            // page holding only the To account returns false.
            return chartOfAccounts.Any();
        }

        private async Task<bool> SearchToChartOfAccounts(SearchFilterModel filter)
        {
            // Mirror of SearchFromChartOfAccounts with the sides swapped: it excludes the From
            // account and clears the From list.
            var chartOfAccounts = (await _chartOfAccountService.SearchByName(filter, false)).Where(ac => FromChartOfAccount?.Id != ac.Id).ToList();


            if (filter.Skip == 0)
                ToChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(chartOfAccounts);
            else
                ToChartOfAccounts.AddRange(chartOfAccounts);

            FromChartOfAccounts = null;
            RaisePropertyChanged(nameof(FromChartOfAccounts));
            RaisePropertyChanged(nameof(ToChartOfAccounts));


            return chartOfAccounts.Any();
        }

        /// <summary>
        /// Sets ToAccountBalance once the service replies, while a null id clears it at once. Being
        /// async void, callers cannot await it.
        /// </summary>
        private async void UpdateToAccountBalance(long? id)
        {
            if (id.HasValue)
            {
                var balance = await _chartOfAccountService.LoadAccountBalance(id.Value);
                ToAccountBalance = balance;
            }
            else
            {
                ToAccountBalance = null;
            }
        }

        private async void UpdateFromAccountBalance(long? id)
        {
            if (id.HasValue)
            {
                var balance = await _chartOfAccountService.LoadAccountBalance(id.Value);
                FromAccountBalance = balance;
            }
            else
            {
                FromAccountBalance = null;
            }
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // Compares the two selections with ==. On a match it shows the error and returns false
            // without contacting the service.
            if (ToChartOfAccount == FromChartOfAccount)
            {
                _messageDialog.Show(Dictionary.m_CannotTransferBetweenSameAccount, MessageType.Error);
                return false;
            }

            // If the transfer call throws, Cancel is not reached and the exception leaves Save.
            await _chartOfAccountService.MakeFundTransfer(Model);

            // After the transfer is sent, the window is dismissed through the base Cancel path.
            Cancel(window);
            return true;
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Saving is allowed only while no validation rule reports an error.
            return !HasErrors;
        }

        protected override void InitModel()
        {
            base.InitModel();
            // Applied after base.InitModel, so the default lands on the model the base set up; the
            // user can change it through TransferDate.
            Model.TransferDate = DateTime.Now;
        }
    }
}
