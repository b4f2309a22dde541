/*
 * Backs the form for creating or editing one vendor expense. InitViewParamsInternal reads an
 * optional Id, and InitializeInternal uses it to either load the expense from VendorExpenseService
 * or start an empty VendorExpenseDto. Name and ChartOfAccount write straight into Model. Each Name
 * change starts a server uniqueness check, and its answer lands in IsNameUnique, which the
 * ServerUniqueRule on Name reads. The account picker is filled page by page through
 * SearchAccountByNameCommand, and saving sends AddedVendorExpense so the expense list can reload.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Core.Providers;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.VendorExpense;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using DictionaryResources = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Dictionary.VendorExpense
{
    public class VendorExpenseEditViewModel : EditViewModel<VendorExpenseDto>
    {
        private readonly VendorExpenseService _vendorExpenseService;

        private readonly ChartOfAccountProvider _chartOfAccountProvider;

        /// <summary>
        /// Stays false from construction until the first check, in InitializeInternal or the Name
        /// setter, completes.
        /// </summary>
        private bool _isNameUnique;

        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

        public VendorExpenseEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, VendorExpenseService vendorExpenseService,
            ChartOfAccountProvider chartOfAccountProvider)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorExpenseService = vendorExpenseService;
            _chartOfAccountProvider = chartOfAccountProvider;
        }

        /// <summary>
        /// Paged account lookup for the picker; each run calls SearchAccountByName with the given
        /// filter.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAccountByNameCommand, SearchAccountByName);

        public bool IsNameUnique
        {
            get => _isNameUnique;
            set
            {
                _isNameUnique = value;
                RaisePropertyChanged(() => IsNameUnique);
            }
        }

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, null, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                // Model.Name must be written before ValidateNameUnique runs, because the check
                // reads Name back from Model; each set starts its own server call.
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
            }
        }

        /// <summary>
        /// Required, so leaving the account null fails validation; the value is one of the short
        /// records loaded into ChartOfAccounts.
        /// </summary>
        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto ChartOfAccount
        {
            get => Model.ChartOfAccount;
            set => SetProperty(() => ChartOfAccount, () => Model.ChartOfAccount, Model, value);
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set
            {
                _chartOfAccounts = value;
                RaisePropertyChanged(() => ChartOfAccounts);
            }
        }

        /// <summary>
        /// Read-only mirror of the model flag; nothing in this view model changes it.
        /// </summary>
        public bool CreateBill => Model.CreateBill;

        protected override void InitViewParamsInternal()
        {
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // A missing Id means a new expense; an existing one is fetched by Id before base
            // initialization runs.
            if (Id != null)
            {
                Model = await _vendorExpenseService.GetAsync(Id.Value);
            }
            else
            {
                Model = new VendorExpenseDto();
            }

            await base.InitializeInternal();
            // Runs after loading so an existing name is checked against the server when the form
            // opens; for a new model Name is empty and the check just sets IsNameUnique to true.
            ValidateNameUnique();

            return true;
        }

        /// <summary>
        /// Stores the expense, copies its new id onto the model and tells the expense list.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            Model.Id = (await _vendorExpenseService.SaveAsync(Model)).Id;
            // The model now carries its saved Id; VendorExpenseListViewModel listens for this
            // message and reloads its list.
            Messenger.Send(EventMessageTypes.AddedVendorExpense, Model);

            return true;
        }

        private async Task<bool> SearchAccountByName(SearchFilterModel filter)
        {
            var taxGroups = (await _chartOfAccountProvider.SearchByName(filter)).ToArray();
            // Skip 0 is a fresh search and replaces the collection, dropping earlier pages; a
            // later page, for example Skip 20, is appended and needs the collection created by an
            // earlier Skip 0 call.
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(taxGroups);
            }
            else
            {
                ChartOfAccounts.AddRange(taxGroups);
            }

            // Reports whether this page returned anything, so an empty page gives false.
            return taxGroups.Any();
        }

        /// <summary>
        /// An empty name is counted as unique and left to the required rule. The Id is passed so
        /// the record being edited doesn't clash with its own name. The answer re-validates the name.
        /// </summary>
        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
            }
            else
            {
                IsNameUnique = await _vendorExpenseService.NameUniqueAsync(Id, Name);
            }

            Validate(() => Name);
            RaiseCanExecuteChanged();
        }
    }
}
