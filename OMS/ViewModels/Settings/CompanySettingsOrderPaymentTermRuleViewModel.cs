/*
 * Edits one order payment term rule row: a customer type, a payment term setting and an order
 * amount range, all read from and written to the underlying OrderPaymentTermRuleDto Model. The two
 * search commands page results from the customer type and payment term services into the lookup
 * collections. They replace the collection on the first page and append on later pages. Every
 * successful property change is passed on to the parent CompanySettingsEditViewModel through
 * RaiseCanExecuteChanged. The delete command asks the parent to remove this row, so
 * ParentViewModel has to be set for either path to reach the parent.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;

namespace OMS.ViewModels.Settings
{
    public class CompanySettingsOrderPaymentTermRuleViewModel : EditViewModel<OrderPaymentTermRuleDto>
    {
        #region private fields

        private readonly CustomerTypeService _customerTypeService;
        private readonly OrderPaymentTermSettingsService _orderPaymentTermSettingsService;
        private ObservableCollection<CustomerTypeDto> _customerTypes;
        private ObservableCollection<OrderPaymentTermSettingsDto> _orderPaymentTerms;
        /// <summary>
        /// Parent reference kept as a WeakReferenceEx; it is null until ParentViewModel is
        /// assigned, which is why every use goes through ?.
        /// </summary>
        private WeakReferenceEx<CompanySettingsEditViewModel> _parentViewModel;

        #endregion private fields

        public CompanySettingsOrderPaymentTermRuleViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CustomerTypeService customerTypeService, OrderPaymentTermSettingsService orderPaymentTermSettingsService) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerTypeService = customerTypeService;
            _orderPaymentTermSettingsService = orderPaymentTermSettingsService;
        }

        #region Commands

        /// <summary>
        /// Pages customer types by name into CustomerTypes; the filter's Skip decides whether the
        /// list is rebuilt or extended.
        /// </summary>
        public AsyncDelegateCommand<OMS.Domain.Models.Filter.SearchFilterModel> SearchCustomerTypesCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<OMS.Domain.Models.Filter.SearchFilterModel>, OMS.Domain.Models.Filter.SearchFilterModel>(()=> SearchCustomerTypesCommand, SearchCustomerTypesByName); }
        }
        public AsyncDelegateCommand<OMS.Domain.Models.Filter.SearchFilterModel> SearchOrderPaymentTermCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<OMS.Domain.Models.Filter.SearchFilterModel>, OMS.Domain.Models.Filter.SearchFilterModel>(()=> SearchOrderPaymentTermCommand, SearchOrderPaymentTerm); }
        }
        /// <summary>
        /// Hands removal of this row to the parent; does nothing when no parent is set.
        /// </summary>
        public DelegateCommand DeleteOrderPaymentTermRuleCommand
        {
            get { return GetCommand(()=> DeleteOrderPaymentTermRuleCommand, DeleteOrderPaymentTermRule); }
        }
        #endregion 

       #region Properties

        public CompanySettingsEditViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<CompanySettingsEditViewModel>(value); }
        }
        public ObservableCollection<CustomerTypeDto> CustomerTypes
        {
            get { return _customerTypes; }
            set { SetProperty(() => CustomerTypes, ref _customerTypes, value); }
        }

        public CustomerTypeDto CustomerType
        {
            get { return Model.CustomerType; }
            // Writes through to Model.CustomerType; unlike OrderPaymentTermSetting it carries no
            // RequiredRule, so it may stay empty.
            set { SetProperty(() => CustomerType, () => Model.CustomerType, Model, value); }
        }
        public ObservableCollection<OrderPaymentTermSettingsDto> OrderPaymentTerms
        {
            get { return _orderPaymentTerms; }
            set { SetProperty(() => OrderPaymentTerms, ref _orderPaymentTerms, value); }
        }
        
         [RequiredRule]
        public OrderPaymentTermSettingsDto OrderPaymentTermSetting
        {
            get { return Model.OrderPaymentTermSetting; }
            set { SetProperty(() => OrderPaymentTermSetting, () => Model.OrderPaymentTermSetting, Model, value); }
        }

        /// <summary>
        /// Required, and because ValidateNullValue is false the ActionRule runs
        /// ValidateOrderAmountFrom only when a value is present; the range check itself lives in
        /// that method.
        /// </summary>
        [RequiredRule]
        [ActionRule(Order = 1, Action = nameof(ValidateOrderAmountFrom), ValidateNullValue = false, ErrorMessageCode = nameof(Resources.Dictionary.v_orderAmountFromPaymentTermRule))]
        public decimal? OrderAmountFrom
        {
            get { return Model.OrderAmountFrom; }
            set { SetProperty(() => OrderAmountFrom, () => Model.OrderAmountFrom, Model, value); }
        }
        
        [RequiredRule]
        [ActionRule(Order = 1, Action = nameof(ValidateOrderAmountTo), ValidateNullValue = false, ErrorMessageCode = nameof(Resources.Dictionary.v_orderAmountToPaymentTermRule))]
        public decimal? OrderAmountTo
        {
            get { return Model.OrderAmountTo; }
            set { SetProperty(() => OrderAmountTo, () => Model.OrderAmountTo, Model, value); }
        }

        #endregion Properties

        #region Methods
        
        /// <summary>
        /// Every property setter above goes through this override, so a successful change also
        /// tells the parent to re-evaluate its commands, unless the caller asked to skip command
        /// refreshes.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression,
            object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var b = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            // b is false when the base did not apply the value, and then the parent is not
            // notified.
            if (b && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }
            return b;
        }

        /// <summary>
        /// filter.GetNameFilter() supplies the name criterion; the returned bool is true only when
        /// this page had results, e.g. an empty third page returns false while the earlier pages
        /// stay in CustomerTypes.
        /// </summary>
        private async Task<bool> SearchCustomerTypesByName(OMS.Domain.Models.Filter.SearchFilterModel filter)
        {
            var model = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));
            // A Skip of 0 means a fresh search, so the collection is replaced; later pages are
            // appended with AddRange, which needs CustomerTypes to exist from an earlier
            // first-page call.
            if (filter.Skip == 0)
            {
                CustomerTypes = new Utils.ObservableRangeCollection<CustomerTypeDto>(model);
            }
            else
            {
                CustomerTypes.AddRange(model);
            }
            return model.Any();
        }
        private async Task<bool> SearchOrderPaymentTerm(OMS.Domain.Models.Filter.SearchFilterModel filter)
        {
            // Same paging scheme as SearchCustomerTypesByName, but this service takes the name
            // filter directly instead of wrapping it in a filter object.
            var model = await _orderPaymentTermSettingsService.Search( filter.GetNameFilter());
            if (filter.Skip == 0)
            {
                OrderPaymentTerms = new Utils.ObservableRangeCollection<OrderPaymentTermSettingsDto>(model);
            }
            else
            {
                OrderPaymentTerms.AddRange(model);
            }
            return model.Any();
        }
        
        private void DeleteOrderPaymentTermRule()
        {
            ParentViewModel?.DeleteOrderPaymentTermRule(this);
        }
        /// <summary>
        /// Passes when either bound is missing, leaving the empty case to RequiredRule; otherwise
        /// From must not exceed To, e.g. From 100 with To 50 fails while From 100 with To 100
        /// passes.
        /// </summary>
        private bool ValidateOrderAmountFrom()
        {
            
            if (OrderAmountFrom != null && OrderAmountTo != null)
            {
                return OrderAmountFrom <= OrderAmountTo;
            }

            return true;
        }

        /// <summary>
        /// Mirror of ValidateOrderAmountFrom so the error also attaches to the To field: To 50 with
        /// From 100 fails, To 100 with From 100 passes.
        /// </summary>
        private bool ValidateOrderAmountTo()
        {
            if (OrderAmountFrom != null && OrderAmountTo != null)
            {
                return  OrderAmountTo >= OrderAmountFrom;
            }
            return true;
        }
        #endregion Methods
    }
}
