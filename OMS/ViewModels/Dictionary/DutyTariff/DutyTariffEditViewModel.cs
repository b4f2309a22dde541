/*
 * Edits one duty tariff: it loads the tariff named by the Id view parameter or starts a new Tax
 * tariff, validates name, description, type, percent and chart of account through rule attributes,
 * checks name uniqueness on the server, offers a paged chart-of-account search, and on save sends
 * AddedNewDutyTariff. If the load fails, the editor closes as a cancel.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Navigation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;

namespace OMS.ViewModels.Dictionary.DutyTariff
{
    public class DutyTariffEditViewModel : EditViewModel<DutyTariffDto>
    {
        #region Private members

        private readonly DutyTariffService _dutyTariffService;
        private readonly ChartOfAccountService _chartOfAccountService;
        private bool _isNameUnique;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

        #endregion

        #region .ctor

        public DutyTariffEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            DutyTariffService dutyTariffService,
            ChartOfAccountService chartOfAccountService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _dutyTariffService = dutyTariffService;
            _chartOfAccountService = chartOfAccountService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Backs the chart-of-account picker; pages of results come from
        /// SearchChartOfAccountByName.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountByNameCommand => GetAsyncCommand(() => SearchChartOfAccountByNameCommand, SearchChartOfAccountByName);

        #endregion

        #region Properties

        public bool IsNameUnique => _isNameUnique;

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // ValidateNameUnique is async void, so this setter returns at once and the flag
                // and validation catch up when the server replies.
                ValidateNameUnique();
            }
        }

        [StringLengthRule(1000, Order = 0)]
        public string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

        [RequiredRule(Order = 0)]
        public DutyTariffType? Type { get => Model.Type; set => SetProperty(() => Type, () => Model.Type, Model, value); }

        /// <summary>
        /// Percent must be present and lie within the 0 to 100 bounds, checked in the order
        /// required, minimum, maximum; for example 12.5 passes and 120 fails the maximum rule.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NumericMinValueRule(Order = 1, MinValue = 0)]
        [NumericMaxValueRule(MaxValue = 100, Order = 2)]
        public decimal? Percent { get => Model.Percent; set => SetProperty(() => Percent, () => Model.Percent, Model, value); }

        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto ChartOfAccount { get => Model.ChartOfAccount; set => SetProperty(() => ChartOfAccount, () => Model.ChartOfAccount, Model, value); }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts => _chartOfAccounts;

        protected override void InitViewParamsInternal()
        {
            this.Id = this.ViewParams.Get<long?>("Id");
        }

        #endregion

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The id is copied from the selected account; a selected account without an id gives
            // 0.
            Model.ChartOfAccountId = Model.ChartOfAccount.Id.GetValueOrDefault();
            await _dutyTariffService.Save(Model);
            Messenger.Send(EventMessageTypes.AddedNewDutyTariff, Model);
            return true;
        }

        protected override async Task<bool> InitializeInternal()
        {
            if (Id != null)
            {
                try
                {
                    Model = await _dutyTariffService.Get(Id.GetValueOrDefault());
                }
                catch (Exception)
                {
                    // A failed load closes the editor as a cancel and marks the window to close
                    // after navigation.
                    await Close();
                    ViewParams.SetWindowCloseAfterNavigate(true);
                }
                finally
                {
                    // Raised whether or not the load succeeded, so bindings re-read Model either
                    // way.
                    OnPropertyChanged(nameof(Model));
                }
            }
            else
            {
                Model = new();
                // New tariffs default to the Tax type, which also satisfies the required rule on
                // Type.
                Model.Type = DutyTariffType.Tax;
            }
            await base.InitializeInternal();
            // Seeds the picker list with the model's current account so it can be shown before any
            // search.
            _chartOfAccounts = new([Model.ChartOfAccount]);
            // Checks the initial name once, whether it was loaded or is still empty.
            ValidateNameUnique();
            return true;
        }

        #region Private methods

        /// <summary>
        /// Closes the tab or dialog that shows this editor, as a cancel.
        /// </summary>
        private Task Close()
        {
            NavigationManager.CloseOwnerByViewModel(this, new OMS.View.Core.Models.CloseParameter { IsCancel = true });
            return Task.CompletedTask;
        }

        private async void ValidateNameUnique()
        {
            // An empty name counts as unique without a server call, leaving the required rule to
            // report it.
            if (string.IsNullOrEmpty(Name))
            {
                _isNameUnique = true;
                Validate(() => Name);
                RaiseCanExecuteChanged();
                return;
            }

            // Id is null for a new tariff and is passed to the server as it is.
            _isNameUnique = await _dutyTariffService.NameUnique(Id, Name);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        private async Task<bool> SearchChartOfAccountByName(SearchFilterModel accountName)
        {
            var filter = new ChartOfAccountFilter() { Name = accountName.Search, Skip = accountName.Skip, Take = accountName.Take };
            var result = await _chartOfAccountService.SearchByNameWithoutTypeAsync(filter);
            // The first page (Skip 0) replaces the list and raises ChartOfAccounts, and later
            // pages are appended; the return value tells the picker whether this page had any
            // rows.
            if (filter.Skip == 0)
            {
                _chartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
                RaisePropertyChanged(() => ChartOfAccounts);
            }
            else
            {
                ChartOfAccounts.AddRange(result);
            }
            return result.Any();
        }
        #endregion
    }
}
