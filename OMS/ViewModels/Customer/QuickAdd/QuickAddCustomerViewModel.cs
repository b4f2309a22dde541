/*
 * Drives a step-by-step dialog that adds a customer quickly, one field per step. It either saves
 * the collected values directly or hands them to the full customer editor. Loaded fetches the step
 * list from the customer service, builds a step view model for each step, and sets CurrentStep,
 * whose setter keeps the first/last flags that Back, Next and Enter use to move or save. The
 * CustomerName step acts as shared storage: phone, mobile and email placed on it from the initial
 * search text or a chosen parent customer are copied into the matching steps as Next reaches them.
 * Choosing a parent can prefill addresses and the name from the parent's information, depending on
 * company settings read during initialization. Parent customers, customer types and sales reps are
 * searched page by page into collections bound to the view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.QuickSave;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.Managers;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Controls;
using OMS.View.Core.Models;
using OMS.View.Core;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Domain.Models.Filter;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Enums.Customer;

namespace OMS.ViewModels.Customer.QuickAdd
{
    public class QuickAddCustomerViewModel : ValidationViewModel
    {
        private readonly CustomerService _customerService;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly MessageDialog _messageDialog;
        private readonly SecurityManager _securityManager;
        private readonly CustomerTypeService _customerTypeService;
        private readonly SalesRepresentativeService _salesRepService;
        private readonly CustomerManager _customerManager;

        /// <summary>
        /// Both flags are written only by the CurrentStep setter and exposed through IsFirstStep
        /// and IsLastStep.
        /// </summary>
        private bool _isLastStep;
        private bool _isFirstStep;

        private QuickAddCustomerStepViewModel _currentStep;
        private bool _customerInfoAsCaps;
        private bool _enableGoogleAddressSearch;
        /// <summary>
        /// Filled once by Loaded; Validate, CanSave, the navigation methods and the parent prefill
        /// all work over this list.
        /// </summary>
        private List<QuickAddCustomerStepViewModel> _steps;
        /// <summary>
        /// Read from company settings in InitializeInternal; when true, Loaded formats the initial
        /// search text as a phone number on the customer name step.
        /// </summary>
        private bool _copyCustomerAccountNumberToMainPhone;
        private CompanyType _companyType;
        private DiscountType _discountType;

        /// <summary>
        /// Each search collection is replaced when a search starts at Skip 0 and extended for later
        /// pages.
        /// </summary>
        private ObservableRangeCollection<ParentCustomerModel> _parentCustomers;
        private ParentCustomerModel _selectedParentCustomer;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private CustomerTypeDto _selectedCustomerType;

        private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
        private SalesRepresentativeDto _selectedSalesRep;

        /// <summary>
        /// Only stores dependencies; settings and steps are loaded later by InitializeInternal and
        /// the Loaded command.
        /// </summary>
        public QuickAddCustomerViewModel(IValidationManager validationManager, ViewParams viewParams,
                                         NavigationExplorer navigationExplorer, Messenger messenger,
                                         CustomerService customerService, NavigationManager navigationManager,
                                         CompanySettingsProvider companySettingsProvider,
                                         CommandExecutionManager commandExecutionManager, MessageDialog messageDialog,
                                         SecurityManager securityManager, CustomerTypeService customerTypeService,
                                         SalesRepresentativeService salesRepService, CustomerManager customerManager)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _customerService = customerService;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;
            _commandExecutionManager = commandExecutionManager;
            _messageDialog = messageDialog;
            _securityManager = securityManager;
            _customerTypeService = customerTypeService;
            _salesRepService = salesRepService;
            _customerManager = customerManager;
        }

        #region Commands

        /// <summary>
        /// Go to prev step
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> BackCommand => GetAsyncCommand(() => BackCommand, Back);

        /// <summary>
        /// Go to next step
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> NextCommand => GetAsyncCommand(() => NextCommand, Next, CanGoNext);

        /// <summary>
        /// Opens the full customer editor with everything gathered so far, instead of saving from
        /// this dialog.
        /// </summary>
        public DelegateCommand SetUpCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SetUpCommand, SetUp);

        /// <summary>
        /// Enabled only while the command execution manager allows the QuickAddCustomer tag and
        /// every step validates.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> SaveCommand => GetAsyncCommand(() => SaveCommand, Save, CanSave);

        public AsyncDelegateCommand<BaseChildControl> EnterCommand => GetAsyncCommand(() => EnterCommand, Enter);

        public AsyncDelegateCommand<BaseChildControl> LoadedCommand => GetAsyncCommand(() => LoadedCommand, Loaded);

        public AsyncDelegateCommand<SearchFilterModel> SearchParentCustomersByNameCommand => GetAsyncCommand(() => SearchParentCustomersByNameCommand, SearchParentCustomersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesByNameCommand => GetAsyncCommand(() => SearchCustomerTypesByNameCommand, SearchCustomerTypesByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchSalesRepByNameCommand => GetAsyncCommand(() => SearchSalesRepByNameCommand, SearchSalesRepByName);

        public AsyncDelegateCommand<BaseChildControl> CustomerNameLostFocusCommand => GetAsyncCommand(() => CustomerNameLostFocusCommand, CustomerNameLostFocus);

        /// <summary>
        /// Both contact lookups go straight to the customer manager; this view model adds nothing
        /// to them.
        /// </summary>
        public DelegateCommand OpenCustomerListByPhoneCommand => GetCommand(() => OpenCustomerListByPhoneCommand, _customerManager.OpenCustomerListByPhone);

        public DelegateCommand OpenCustomerListByEmailCommand => GetCommand(() => OpenCustomerListByEmailCommand, _customerManager.OpenCustomerListByEmail);

        #endregion

        #region Properties

        public List<QuickAddCustomerStepViewModel> Steps { get => _steps; set => SetProperty(() => Steps, ref _steps, value); }
        /// <summary>
        /// These three flags come from company settings and decide what LoadParentCustomerInfo
        /// copies when a parent is chosen.
        /// </summary>
        public bool CopyDisplayNameFromParentToChildCustomer { get; set; }
        public bool AssociateParentCustomerWithChildInformation { get; set; }
        public bool AssociateChildCustomerWithParentInformation { get; set; }
        public bool EnableGoogleAddressSearch { get => _enableGoogleAddressSearch; set => SetProperty(() => EnableGoogleAddressSearch, ref _enableGoogleAddressSearch, value); }

        public bool IsFirstStep => _isFirstStep;
        public bool IsLastStep => _isLastStep;
        public CompanyType CompanyType { get => _companyType; set => SetProperty(() => CompanyType, ref _companyType, value); }

        /// <summary>
        /// Sent with the quick save and passed to the full editor as a DiscountPrice step model.
        /// </summary>
        public decimal? DiscountPrice { get; set; }

        public DiscountType DiscountPriceType => _discountType;
        /// <summary>
        /// Set in Loaded from the current user: enabled when the user is not restricted or holds
        /// the role checked there, while DisableIfRestricted mirrors the user's flag.
        /// </summary>
        public bool IsEnabledIfRestricted { get; set; }
        public bool DisableIfRestricted { get; set; }

        public QuickAddCustomerStepViewModel CurrentStep
        {
            get => _currentStep;
            set
            {
                // The first/last flags follow the step's place in Steps.
                _isFirstStep = Steps.IndexOf(value) == 0;
                // Example with three steps: setting Steps[2] gives index 2, equal to Count - 1, so
                // IsLastStep is true and IsFirstStep false; a value not in Steps gives index -1,
                // so both flags are false unless Steps is empty.
                _isLastStep = Steps.IndexOf(value) == Steps.Count - 1;
                // The flags are computed before the change is raised, and IsFirstStep and
                // IsLastStep need their own notifications because they have no setters.
                SetProperty(() => CurrentStep, ref _currentStep, value);
                RaisePropertyChanged(() => IsFirstStep);
                RaisePropertyChanged(() => IsLastStep);
            }
        }

        public bool CustomerInfoAsCaps { get => _customerInfoAsCaps; set => SetProperty(() => CustomerInfoAsCaps, ref _customerInfoAsCaps, value); }

        public ObservableRangeCollection<ParentCustomerModel> ParentCustomers { get => _parentCustomers; set => SetProperty(() => ParentCustomers, ref _parentCustomers, value); }

        /// <summary>
        /// ValidateMaxLevel reads the selected parent's Level: a parent at Level 3 passes since 3 +
        /// 1 = 4 is within the limit, while one at Level 4 fails with v_maxInheritanceLevel.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateMaxLevel), ValidateNullValue = false, ErrorMessageCode = "v_maxInheritanceLevel")]
        public ParentCustomerModel SelectedParentCustomer
        {
            get => _selectedParentCustomer;
            // The setter starts SetParentCustomer without waiting for it, so reading the property
            // right after assignment returns the old parent until the parent info has loaded.
            set => SetParentCustomer(value).Forget();
        }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(() => CustomerTypes, ref _customerTypes, value); }
        public CustomerTypeDto SelectedCustomerType { get => _selectedCustomerType; set => SetProperty(() => SelectedCustomerType, ref _selectedCustomerType, value); }

        public ObservableRangeCollection<SalesRepresentativeDto> SalesReps { get => _salesReps; set => SetProperty(() => SalesReps, ref _salesReps, value); }
        public SalesRepresentativeDto SelectedSalesRep { get => _selectedSalesRep; set => SetProperty(() => SelectedSalesRep, ref _selectedSalesRep, value); }
        public bool AutoPrefillAddressByZipCode { get; set; }

        #endregion

        /// <summary>
        /// Non-empty, so CanSave always consults the command execution manager.
        /// </summary>
        protected string CommandTag => "QuickAddCustomer";

        /// <summary>
        /// Any stops at the first failing step, so steps after it are not validated in that pass;
        /// with no steps loaded there is nothing to check and the result is success.
        /// </summary>
        public override ValidationResult Validate()
        {
            if (Steps == null)
            {
                return ValidationResult.Successful;
            }

            var hasError = Steps.Any(x => x.Validate() != ValidationResult.Successful);

            return hasError ? ValidationResult.Fail : ValidationResult.Successful;
        }

        /// <summary>
        /// Copies company settings into properties and fields; Loaded and LoadParentCustomerInfo
        /// read these stored values rather than fetching the settings again.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            var settings = await _companySettingsProvider.Get();

            CustomerInfoAsCaps = settings.CustomerInfoShouldBeDisplayedAsCaps;
            EnableGoogleAddressSearch = settings.EnableGoogleAddressSearch;
            _copyCustomerAccountNumberToMainPhone = settings.CopyCustomerAccountNumberToMainPhone;
            AssociateParentCustomerWithChildInformation = settings.AssociateParentCustomerWithChildInformation;
            AssociateChildCustomerWithParentInformation = settings.AssociateChildCustomerWithParentInformation;
            CopyDisplayNameFromParentToChildCustomer = settings.CopyDisplayNameFromParentToChildCustomer;
            AutoPrefillAddressByZipCode = settings.AutoPrefillAddressByZipCode;

            return result;
        }

        /// <summary>
        /// Moves one step back unless already on the first step; the title is refreshed either way.
        /// </summary>
        private async Task<bool> Back(BaseChildControl window)
        {
            if (!IsFirstStep)
            {
                var currentIndex = Steps.IndexOf(CurrentStep);
                CurrentStep = Steps[currentIndex - 1];
                await CurrentStep.Open();
            }

            ChangeTitle(window);
            return true;
        }

        private async Task<bool> Next(BaseChildControl window)
        {
            if (!IsLastStep)
            {
                var currentIndex = Steps.IndexOf(CurrentStep);
                CurrentStep = Steps[currentIndex + 1];
                // First throws if the list has no CustomerName step; that step holds the contacts
                // gathered from the search text or the parent customer.
                var firstStep = Steps.First(x => x.Type == AddCustomerFieldType.CustomerName);

                // This runs every time Next lands on a matching step, so a non-empty stored
                // contact replaces whatever the step holds.
                if (CurrentStep.Type == AddCustomerFieldType.MainPhone && !string.IsNullOrEmpty(firstStep.MainPhone))
                {
                    CurrentStep.Value = firstStep.MainPhone;
                }

                if (CurrentStep.Type == AddCustomerFieldType.MainEmail && !string.IsNullOrEmpty(firstStep.MainEmail))
                {
                    CurrentStep.Value = firstStep.MainEmail;
                }

                if (CurrentStep.Type == AddCustomerFieldType.Mobile && !string.IsNullOrEmpty(firstStep.MobilePhone))
                {
                    CurrentStep.Value = firstStep.MobilePhone;
                }

                await CurrentStep.Open();
            }

            ChangeTitle(window);
            // Focus moves to the next element in tab order once the step has changed.
            window.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            return true;
        }

        /// <summary>
        /// NextCommand stays disabled until the current step exists and passes its own validation.
        /// </summary>
        private bool CanGoNext(BaseChildControl window)
        {
            return CurrentStep != null && CurrentStep.Validate() == ValidationResult.Successful;
        }

        private void SetUp(BaseChildControl window)
        {
            // Adds four extra step models so the editor receives discount, discount type, sales
            // rep and customer type in the same list format as the steps.
            var steps = Steps.Select(x => x.Model).ToList();
            steps.Add(new QuickAddCustomerStepModel
            {
                Type = AddCustomerFieldType.DiscountPrice,
                DiscountPrice = DiscountPrice
            });

            steps.Add(new QuickAddCustomerStepModel
            {
                Type = AddCustomerFieldType.DiscountPriceType,
                DiscountPriceType = DiscountPriceType
            });

            steps.Add(new QuickAddCustomerStepModel
            {

                Type = AddCustomerFieldType.SalesRep,
                SalesRepresentative = SelectedSalesRep
            });

            steps.Add(new QuickAddCustomerStepModel
            {

                Type = AddCustomerFieldType.CustomerType,
                CustomerType = SelectedCustomerType
            });

            // The editor opens the customer of "Id"; null opens a new one.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = steps;
            ViewParams["OrderType"] = _companyType;

            // The parent key is set only when a parent is chosen.
            if (SelectedParentCustomer != null)
            {
                ViewParams["ParetModel"] = SelectedParentCustomer;
            }


            var result = _navigationExplorer.ShowManageCustomerEditDialog();

            // Only a CustomerDto result closes this dialog, reduced to a short DTO; if the editor
            // returns anything else, the quick-add window stays open.
            if (result.HasOutputResult<CustomerDto>())
            {
                var shortModel = CustomerShortDto.MapFromCustomerDto((CustomerDto)result.OutputResult);
                _navigationExplorer.CloseWindow(window, new CloseParameter { Result = shortModel });
            }
        }

        private bool CanSave(BaseChildControl arg)
        {
            // The execution manager can block the save regardless of validation.
            if (!string.IsNullOrEmpty(CommandTag) && !_commandExecutionManager.CheckCommandCanExecute(CommandTag))
            {
                return false;
            }

            return Validate() == ValidationResult.Successful;
        }

        private async Task<bool> Save(BaseChildControl window)
        {
            // An inactive window skips the save entirely and the command still reports true.
            if (window.IsActive)
            {
                // Null ids are sent when no parent, customer type or sales rep is chosen.
                var result = await _customerService.QuickSaveAsync(Steps.Select(x => x.Model).ToList(), SelectedParentCustomer?.Id, CompanyType, DiscountPrice, DiscountPriceType, SelectedCustomerType?.Id, SelectedSalesRep?.Id);

                // A null result is treated the same as an Error status.
                if (result == null || result.Status == CheckResult.Error)
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.m_SomethingWentWrong, OMS.Resources.Dictionary.t_Error, MessageBoxButton.OK);
                }
                else
                {
                    if (result.Status == CheckResult.Success)
                    {
                        _navigationExplorer.CloseWindow(window, new CloseParameter { Result = result.Customer });
                    }
                    else
                    {
                        // A status that is neither Error nor Success hands the returned customer
                        // to the full editor; the quick-add window closes only when the editor
                        // returns the saved customer, as it does for the full editor opened above.
                        ViewParams["Id"] = result.Customer?.Id;
                        var edited = _navigationExplorer.ShowManageCustomerEditDialog();
                        if (edited.HasOutputResult<CustomerDto>())
                        {
                            _navigationExplorer.CloseWindow(window, new CloseParameter { Result = CustomerShortDto.MapFromCustomerDto((CustomerDto)edited.OutputResult) });
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// On the last step Enter saves if CanSave allows it; on any other step it advances if the
        /// current step validates; otherwise it does nothing.
        /// </summary>
        private async Task<bool> Enter(BaseChildControl window)
        {
            if (IsLastStep)
            {
                if (CanSave(window))
                {
                    return await Save(window);
                }
            }
            else if (CanGoNext(window))
            {
                Next(window);
            }

            return true;
        }

        /// <summary>
        /// Fills an empty step value from DisplayName and then checks the value for uniqueness,
        /// working on whichever step is current.
        /// </summary>
        private async Task<bool> CustomerNameLostFocus(BaseChildControl window)
        {
            var value = _currentStep.DisplayName;

            // Example: a DisplayName of ACME with an empty Value copies ACME into Value before the
            // uniqueness check, while an existing Value is kept.
            if (string.IsNullOrEmpty(_currentStep.Value?.ToString()) && !string.IsNullOrEmpty(value))
            {
                _currentStep.Value = value;
            }

            await _currentStep.CheckIfValueIsUnique();

            return true;
        }

        /// <summary>
        /// Builds the steps, applies the search text and order type passed in ViewParams, selects
        /// the first step and sets the restriction flags.
        /// </summary>
        private async Task<bool> Loaded(BaseChildControl window)
        {
            var settings = await _companySettingsProvider.Get();

            var steps = await _customerService.GetQuickStepsAsync();

            var vms = new List<QuickAddCustomerStepViewModel>();

            foreach (var step in steps)
            {
                // A fresh step view model is resolved for each step, and Initialize runs before
                // SetModel so the model is applied to an initialized instance.
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<QuickAddCustomerStepViewModel>();
                vm.ParentViewModel = this;
                await vm.Initialize();

                vm.SetModel(step);

                // The billing address always shows the customer name, while the shipping address
                // follows the HideCustomerNameOnShipTo setting.
                if (step.Type == AddCustomerFieldType.BillingAddress)
                {
                    vm.AddressViewModel.HideCustomerName = false;
                }

                if (step.Type == AddCustomerFieldType.ShippingAddress)
                {
                    vm.AddressViewModel.HideCustomerName =
                        settings.HideCustomerNameOnShipTo;
                }

                vms.Add(vm);
            }

            // Steps is assigned once after every step is built, so bindings see the full list in a
            // single change.
            Steps = new List<QuickAddCustomerStepViewModel>(vms);

            if (ViewParams.HasValue<string>("AddNewSearch"))
            {
                var search = ViewParams.Get<string>("AddNewSearch");
                // The search text prefills the CustomerName step, in upper case when the caps
                // setting is on.
                var customerNameStep = Steps.First(x => x.Type == AddCustomerFieldType.CustomerName);

                customerNameStep.DisplayName = CustomerInfoAsCaps ? search.ToUpper() : search;

                if (_copyCustomerAccountNumberToMainPhone)
                {
                    // Example: 555 123 4567 x12 becomes 555-123-4567 x12; only a match at the
                    // start is rewritten, and text that does not match is copied unchanged.
                    customerNameStep.MainPhone = Regex.Replace(search, @"^(\d{3})[ -]?(\d{3})[ -]?(\d{4})( x\d+)?", "$1-$2-$3$4");
                }
            }

            if (ViewParams.HasValue<CompanyType>("OrderType"))
            {
                var orderType = ViewParams.Get<CompanyType>("OrderType");

                CompanyType = orderType;

            }

            // Requires at least one step; the setter also sets the flags that Back, Next and Enter
            // depend on.
            CurrentStep = Steps.First();
            ChangeTitle(window);
            // The role is an extra condition: a restricted user who holds it is still enabled.
            IsEnabledIfRestricted = !_securityManager.CurrentUser.DisableIfRestricted || _securityManager.CurrentUser.Roles.Contains(UserRoles.UC100007213);

            DisableIfRestricted = _securityManager.CurrentUser.DisableIfRestricted;

            RaisePropertyChanged(() => IsEnabledIfRestricted);
            RaisePropertyChanged(() => DisableIfRestricted);

            return true;
        }

        /// <summary>
        /// Builds a title of Add customer, a slash, and the display name attribute of the current
        /// step's type.
        /// </summary>
        private void ChangeTitle(BaseChildControl window)
        {
            var title = "Add customer" +
                        $" / {AttributeHelper.GetDisplayName<AddCustomerFieldType>(CurrentStep.Type)}";

            _navigationExplorer.ChangeTitle(window, title);
        }

        /// <summary>
        /// Reads Level of the selected parent and allows it only while one more level stays at or
        /// below 4.
        /// </summary>
        private bool ValidateMaxLevel() => SelectedParentCustomer.Level + 1 <= 4;

        private async Task SetParentCustomer(ParentCustomerModel value)
        {
            // Parent info is loaded before the property changes, so the new parent is published
            // only after any address and contact prefill has finished.
            await LoadParentCustomerInfo(value?.Id);

            if (value == null)
            {
                // Clearing the parent removes any validation message left for it.
                RemoveMessage(nameof(SelectedParentCustomer));
            }

            SetProperty(() => SelectedParentCustomer, ref _selectedParentCustomer, value);
        }

        private async Task<bool> SearchParentCustomersByName(SearchFilterModel filter)
        {
            // Only parents for which a chain is available are searched.
            var parentCustomers = await _customerService.SearchParentCustomersByName(filter, chainAvailableOnly: true);
            if (filter.Skip == 0)
            {
                ParentCustomers = new ObservableRangeCollection<ParentCustomerModel>(parentCustomers);
            }
            else
            {
                ParentCustomers.AddRange(parentCustomers);
            }
            // True when this page returned rows.
            return parentCustomers.Any();
        }

        private async Task LoadParentCustomerInfo(long? parentId)
        {
            // With neither association setting on, only the current step's name uniqueness is
            // checked again and nothing is copied.
            if (!AssociateParentCustomerWithChildInformation && !AssociateChildCustomerWithParentInformation)
            {
                await CurrentStep.ValidateCustomerNameUnique();
                return;
            }

            // A null parentId still calls the service, so clearing the parent refills the steps
            // from whatever it returns.
            var parentInfo = await _customerService.GetEmptyCustomerFullInfo(parentId);
            // An address flagged IsDefault ranks above one that is not.
            var defaultShippingAddress = parentInfo.ShippingAddresses.MaxBy(x => x.IsDefault);
            var defaultBillingAddress = parentInfo.BillingAddress;

            var step = Steps.FirstOrDefault(x => x.Type == AddCustomerFieldType.ShippingAddress);
            if (step != null)
            {
                if (defaultShippingAddress != null)
                {
                    step.AddressViewModel?.MapCustomerAddress(defaultShippingAddress);
                }
                else
                {
                    // Without a default shipping address, a blank address replaces whatever the
                    // step held.
                    step.AddressViewModel?.MapCustomerAddress(new CustomerAddressDto());
                }
            }

            step = Steps.FirstOrDefault(x => x.Type == AddCustomerFieldType.BillingAddress);
            // Without a billing address or a billing step with an address view model, a blank
            // address is mapped where a step exists.
            if (defaultBillingAddress != null && step?.AddressViewModel != null && (AssociateParentCustomerWithChildInformation || AssociateChildCustomerWithParentInformation))
            {
                step.AddressViewModel.MapCustomerAddress(defaultBillingAddress);
            }
            else
            {
                step?.AddressViewModel?.MapCustomerAddress(new CustomerAddressDto());
            }

            // The name goes to the current step, whichever step that is when the parent is chosen.
            if (CopyDisplayNameFromParentToChildCustomer)
            {
                CurrentStep.Value = parentInfo.CompanyName;
            }

            var parent = Steps.FirstOrDefault(x => x.Type == AddCustomerFieldType.CustomerName);
            if (parent != null)
            {
                // A missing entry sets the stored contact to null, replacing any value from the
                // search text; Next later copies only non-empty values into the matching steps.
                parent.MainPhone = parentInfo.InfoList.FirstOrDefault(x => x.Type == CustomerInfoType.MainPhone)?.Value;
                parent.MobilePhone = parentInfo.InfoList.FirstOrDefault(x => x.Type == CustomerInfoType.Mobile)?.Value;
                parent.MainEmail = parentInfo.InfoList.FirstOrDefault(x => x.Type == CustomerInfoType.Email)?.Value;
            }
        }

        private async Task<bool> SearchCustomerTypesByName(SearchFilterModel filter)
        {
            // The name filter is taken from the search filter; paging again follows Skip, with 0
            // replacing the list.
            var result = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));
            if (filter.Skip == 0)
            {
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(result);
            }
            else
            {
                CustomerTypes.AddRange(result);
            }
            return result.Any();
        }

        private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
        {
            // Paging follows the same rule: Skip 0 replaces the sales reps and later pages append;
            // the result is true when the page returned rows.
            var result = await _salesRepService.Search(filter.GetNameFilter(), false);
            if (filter.Skip == 0)
            {
                SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(result);
            }
            else
            {
                SalesReps.AddRange(result);
            }
            return result.Any();
        }
    }

}
