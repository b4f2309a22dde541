/*
 * Edits one terms-and-conditions setting: it loads the setting by the Id taken from view
 * parameters and binds EntityType and TermsAndConditions straight onto Model. It also checks with
 * the service that the entity type and company pair is not already taken. Every EntityType change,
 * initialization and save start this asynchronous check, which stores its answer in IsUnique for
 * the ServerUniqueRule on EntityType and then revalidates that property. The company lookup is
 * paged like the list view's, but narrowed to customers or suppliers according to the chosen
 * entity type. A successful save writes back the Id and broadcasts the model, which the list view
 * reloads on.
 */
using MireDex.Client.Commands;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.TermsAndConditionsSetting;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using AsyncHelper = OMS.Shared.Common.Helpers.AsyncHelper;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.TermsAndConditionsSettings
{
    public class
        TermsAndConditionsSettingsEditViewModel : EditViewModel<TermsAndConditionsSettingDto>
    {
        private readonly TermsAndConditionsSettingService _termsAndConditionsSettingService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private ObservableRangeCollection<Models.Shared.Base.NameDto> _companyInfos;
        /// <summary>
        /// Result of the latest server uniqueness check, exposed through IsUnique for the
        /// validation rule.
        /// </summary>
        private bool _isUnique;

        public TermsAndConditionsSettingsEditViewModel(IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            TermsAndConditionsSettingService termsAndConditionsSettingService,
            CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager,
            messenger)
        {
            _termsAndConditionsSettingService = termsAndConditionsSettingService;
            _companySettingsProvider = companySettingsProvider;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCompanyInfosCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                () => SearchCompanyInfosCommand, SearchCompanyInfos);

        public ObservableRangeCollection<Models.Shared.Base.NameDto> CompanyInfos
        {
            get => _companyInfos;
            private set
            {
                _companyInfos = value;
                RaisePropertyChanged(() => CompanyInfos);
            }
        }

        /// <summary>
        /// RequiredRule reports a missing type; ServerUniqueRule, at Order 1, reports a conflict
        /// based on IsUnique.
        /// </summary>
        [RequiredRule]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsUnique), ErrorMessage = "Brand and DocumentType is not unique.")]
        public BusinessObjectType? EntityType
        {
            get => Model.EntityType;
            set
            {
                SetProperty(() => EntityType, () => Model.EntityType, Model, value);
                // ValidateUnique is async void, so the setter returns before IsUnique holds the
                // answer for the new value.
                ValidateUnique();
            }
        }

        /// <summary>
        /// Read-only here; the company comes from the loaded Model and is part of the uniqueness
        /// check.
        /// </summary>
        public Models.Shared.Base.NameDto CompanyInfo => Model.CompanyInfoSetting;

        [RequiredRule]
        public string TermsAndConditions
        {
            get => Model.TermsAndConditions;
            set => SetProperty(() => TermsAndConditions, () => Model.TermsAndConditions, Model, value);
        }

        protected override void InitViewParamsInternal()
        {
            Id = ViewParams.Get<long?>(nameof(Id));
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Only an existing setting is fetched; without an Id, Model is not replaced here.
            if (Id.HasValue)
                Model = await _termsAndConditionsSettingService.Get(Id.Value);

            var result = await base.InitializeInternal();
            // Runs after base initialization so the first check sees the loaded Model.
            ValidateUnique();

            return result;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            ValidateUnique();
            // Blocks for 100 ms before the full validation below, which reads IsUnique as set by
            // the check just started.
            AsyncHelper.RunSync(async () => await Task.Delay(100));

            if (Validate() != ValidationResult.Successful)
                return false;

            // Copies the Id returned by the service onto Model before the model is broadcast.
            Model.Id = (await _termsAndConditionsSettingService.Save(Model)).Id;

            // The list view's registered handler reloads its data on this message.
            Messenger.Send(EventMessageTypes.AddedTermsAndConditions, Model);

            return await base.Save(window);
        }

        /// <summary>
        /// Maps the entity type to the party kind used to narrow the company lookup. An unset type
        /// gives None, BookingOrder, BookingQuote, SaleOrder or SalesQuote give Customer, and any
        /// other type gives Supplier.
        /// </summary>
        private BusinessObjectType GetCustomerType()
        {
            if (!EntityType.HasValue)
                return BusinessObjectType.None;

            if (new[]
                {
                    BusinessObjectType.BookingOrder,
                    BusinessObjectType.BookingQuote,
                    BusinessObjectType.SaleOrder,
                    BusinessObjectType.SalesQuote
                }.Contains(EntityType.Value))
            {
                return BusinessObjectType.Customer;
            }

            return BusinessObjectType.Supplier;
        }

        private async Task<bool> SearchCompanyInfos(SearchFilterModel filter)
        {
            CompanyInfoFilter companyInfoFilter = new()
            {
                Name = filter.Search,
                EntityType = GetCustomerType(),
                Skip = filter.Skip,
                Take = filter.Take
            };

            var collection = await _companySettingsProvider.SearchCompanyInfos(companyInfoFilter);

            // Skip 0 starts a fresh collection; a later page, for example Skip 20, is appended to
            // the existing one.
            if (filter.Skip == 0)
            {
                CompanyInfos = new ObservableRangeCollection<Models.Shared.Base.NameDto>(collection);
            }
            else
            {
                CompanyInfos.AddRange(collection);
            }

            return collection.Any();
        }

        public bool IsUnique
        {
            get => _isUnique;
            private set
            {
                _isUnique = value;
                RaisePropertyChanged(() => IsUnique);
            }
        }

        /// <summary>
        /// Runs the server query only when EntityType is set; an unset type counts as unique,
        /// leaving RequiredRule to report it. Callers continue before the result arrives.
        /// </summary>
        private async void ValidateUnique()
        {
            if (!EntityType.HasValue)
            {
                IsUnique = true;
            }
            else
            {
                // Sends the current Id together with the entity type and the company's Id, which
                // is null when no company is set.
                var isUnique = await _termsAndConditionsSettingService.IsUniqueValue(Id, EntityType.Value, CompanyInfo?.Id);

                IsUnique = isUnique;
            }

            Validate(() => EntityType);
            // Refreshes command availability after the validation state has changed.
            RaiseCanExecuteChanged();
        }
    }
}
