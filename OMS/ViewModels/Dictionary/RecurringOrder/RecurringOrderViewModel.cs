/*
 * Edits one recurring order schedule through the inherited Model. InitViewParamsInternal picks up
 * the optional input model, and InitializeInternal later uses it to load or seed Model.
 * InitializeInternal also builds the weekday items and the time picker and wires both so that a
 * change recalculates NextRunDate. SaveModelAsync copies the ticked day and the time back onto
 * Model before storing it. Two paged search commands fill the customer and vendor lists for the
 * pickers.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.RecurringOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.RecurringOrder.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels;
using OMS.ViewModels.TransactionPanel.DetailedPanels;

namespace OMS.ViewModels.Dictionary.RecurringOrder
{
    public class RecurringOrderViewModel : EditViewModel<RecurringOrderModel>,
                                            IRecurringOrderScheduleData,
                                            ISingleSelectViewModel<CustomDayOfWeek>
    {
        #region Fields

        private readonly NavigationManager _navigationManager;
        private readonly CustomerService _customerService;
        private readonly VendorService _vendorService;
        private readonly RecurringOrderService _recurringOrderService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// Stays null when no "InputModel" view parameter was passed; InitializeInternal then
        /// leaves Model exactly as the base class provides it.
        /// </summary>
        private RecurringOrderInputModel _inputModel;

        /// <summary>
        /// Null until the first search with Skip 0 creates it; later pages are appended to the same
        /// instance.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<VendorListDto> _vendors;
        /// <summary>
        /// Starts as an empty list so that DaysOfWeek and SelectedDaysOfWeek can be read before
        /// InitializeInternal replaces it with the seven weekday items.
        /// </summary>
        private List<ISingleSelectItemViewModel<CustomDayOfWeek>> _daysOfWeek;
        /// <summary>
        /// Null until InitializeInternal resolves it; the explicit
        /// IRecurringOrderScheduleData.TimeOfDay then yields null through its null-conditional
        /// access.
        /// </summary>
        private TimeViewModel _timeOfDay;

        #endregion

        #region ~

        public RecurringOrderViewModel(IValidationManager validationManager,
                                       ViewParams viewParams,
                                       NavigationManager navigationManager,
                                       Messenger messenger,
                                       CustomerService customerService,
                                       VendorService vendorService,
                                       RecurringOrderService recurringOrderService,
                                       ITransactionNavigationHelper transactionNavigationHelper,
                                       TransactionLogsDetailedPanelViewModel transactionLogsDetailedPanelViewModel) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationManager = navigationManager;
            _customerService = customerService;
            _vendorService = vendorService;
            _recurringOrderService = recurringOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
            TransactionLogsDetailedPanel = transactionLogsDetailedPanelViewModel;

            _daysOfWeek = new List<ISingleSelectItemViewModel<CustomDayOfWeek>>();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Paged lookup; the command's result is true when the requested page returned any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>
            (() => SearchCustomersByNameCommand, SearchCustomersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>
            (() => SearchVendorsByNameCommand, SearchVendorsByName);

        /// <summary>
        /// Can run only when the model has a base order id, and passes the base order's type
        /// together with that id.
        /// </summary>
        public DelegateCommand OpenBaseOrderCommand => GetCommand<DelegateCommand>
        (
            () => OpenBaseOrderCommand,
            () => _transactionNavigationHelper.OpenTransaction(Model.BaseOrderType, Model.BaseOrderId),
            () => Model.BaseOrderId.HasValue

        );

        /// <summary>
        /// Can run only once the schedule has an id, because the log panel is keyed by that id;
        /// SaveModelAsync sets it for new schedules.
        /// </summary>
        public DelegateCommand ShowLogsCommand => GetCommand<DelegateCommand>
        (
            () => ShowLogsCommand,
            () => TransactionLogsDetailedPanel.Show(new OMS.Models.Shared.Base.NameDto
            {
                BusinessObjectType = BusinessObjectType.RecurringOrder,
                BusinessObjectUId = Model.Id
            }),
            () => (Model.Id.HasValue)
        );

        #endregion

        #region Public properties

        public TransactionLogsDetailedPanelViewModel TransactionLogsDetailedPanel { get; }

        public ObservableRangeCollection<CustomerShortDto> Customers => _customers;

        /// <summary>
        /// Customer's rule names IsVendor as its disabling property and Vendor's rule names it as
        /// its enabling property, so both rules hang on the same flag in opposite ways.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsVendor))]
        public CustomerShortDto Customer
        {
            get => Model.Customer;
            set => SetProperty(() => Customer, () => Model.Customer, Model, value);
        }

        public ObservableRangeCollection<VendorListDto> Vendors => _vendors;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsVendor))]
        public VendorListDto Vendor
        {
            get => Model.Vendor;
            set => SetProperty(() => Vendor, () => Model.Vendor, Model, value);
        }

        /// <summary>
        /// Derived from the base order type alone, so it keeps its value for as long as
        /// Model.BaseOrderType does.
        /// </summary>
        public bool IsVendor => Model.BaseOrderType.IsVendorFlow();

        [RequiredRule]
        public string Name
        {
            get => Model.Name;
            set => SetProperty(() => Name, () => Model.Name, Model, value);
        }

        public RecurringOrderFrequency Frequency => Model.Frequency;

        public List<ISingleSelectItemViewModel<CustomDayOfWeek>> DaysOfWeek => _daysOfWeek;

        /// <summary>
        /// Yields the values of the ticked items in list order, Sunday through Saturday; it is
        /// empty when nothing is ticked.
        /// </summary>
        IEnumerable<CustomDayOfWeek> IRecurringOrderScheduleData.SelectedDaysOfWeek => DaysOfWeek.Where(x => x.Selected).Select(x => x.Value);

        public RecurringMonthDayType MonthDayType => Model.MonthDayType;

        /// <summary>
        /// Offers 1 to 31 whatever the month, so the list holds days that not every month has.
        /// </summary>
        public List<int> MonthDays { get; } = Enumerable.Range(1, 31).ToList();

        public int MonthDay => Model.MonthDay;

        [RequiredRule]
        public DateTime? StartDate
        {
            get => Model.StartDate;
            set => SetProperty(() => StartDate, () => Model.StartDate, Model, value);
        }

        public DateTime? StopDate => Model.StopDate;

        public DateTime? NextRunDate => Model.NextRunDate;

        public TimeViewModel TimeOfDay => _timeOfDay;

        /// <summary>
        /// Null when the time picker has not been created yet or gives no date; otherwise only the
        /// time part of its DateTime is kept.
        /// </summary>
        TimeSpan? IRecurringOrderScheduleData.TimeOfDay => TimeOfDay?.AsDateTime()?.TimeOfDay;

        public bool IsSaleOrder => Model.BaseOrderType == BusinessObjectType.SaleOrder;

        public bool IsActive => Model.IsActive;

        public RecurringOrderBehavior Behavior => Model.Behavior;

        public string BaseOrderNumber => Model.BaseOrderNumber;

        /// <summary>
        /// Uses the same test as the can-execute check of OpenBaseOrderCommand.
        /// </summary>
        public bool HasBaseOrder => Model.BaseOrderId.HasValue;

        #endregion

        #region Public methods

        /// <summary>
        /// Keeps a single weekday ticked by value, not by reference: when Tuesday is picked while
        /// Monday was ticked, Monday gets UnSelect and Tuesday is left alone. After that the next
        /// run is recalculated.
        /// </summary>
        public void SelectionChanged(ISingleSelectItemViewModel<CustomDayOfWeek> selectedItem)
        {
            foreach (var dayOfWeek in DaysOfWeek.Where(x => x.Value != selectedItem.Value))
            {
                dayOfWeek.UnSelect();
            }

            CalculateNextRunDate();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Does nothing when the parameter is absent, so _inputModel keeps its null.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<RecurringOrderInputModel>("InputModel"))
            {
                _inputModel = ViewParams.Get<RecurringOrderInputModel>("InputModel");
            }
        }

        /// <summary>
        /// Order of work: base initialization, then the weekday items, then Model (loaded or
        /// seeded), then ticking the saved days, then the time picker. Ticking has to follow the
        /// model step because it reads Model.DaysOfWeek.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            try
            {
                // Paired with Wait(false) in the finally block, so the busy state ends even if a
                // load throws.
                Wait();

                //Days of week
                _daysOfWeek = new List<ISingleSelectItemViewModel<CustomDayOfWeek>>(7)
                {
                    new SingleSelectViewModel<CustomDayOfWeek>
                    {
                        // Links each item to this view model, which implements
                        // ISingleSelectViewModel and so provides SelectionChanged.
                        ParentViewModel = this, Value = CustomDayOfWeek.Sunday
                    },

                    new SingleSelectViewModel<CustomDayOfWeek>
                    {
                        ParentViewModel = this, Value = CustomDayOfWeek.Monday
                    },

                    new SingleSelectViewModel<CustomDayOfWeek>
                    {
                        ParentViewModel = this, Value = CustomDayOfWeek.Tuesday
                    },

                    new SingleSelectViewModel<CustomDayOfWeek>
                    {
                        ParentViewModel = this, Value = CustomDayOfWeek.Wednesday
                    },

                    new SingleSelectViewModel<CustomDayOfWeek>
                    {
                        ParentViewModel = this, Value = CustomDayOfWeek.Thursday
                    },

                    new SingleSelectViewModel<CustomDayOfWeek>
                    {
                        ParentViewModel = this, Value = CustomDayOfWeek.Friday
                    },

                    new SingleSelectViewModel<CustomDayOfWeek>
                    {
                        ParentViewModel = this, Value = CustomDayOfWeek.Saturday
                    }
                };

                //recurring order
                if (_inputModel != null)
                {
                    // Three cases. An id loads the stored schedule. A base order id looks up a
                    // schedule by base order and type and either reuses it or seeds a new one.
                    // With neither, a new schedule is seeded whose BaseOrderId stays null.
                    if (_inputModel.Id.HasValue)
                    {
                        // Exist recurring order
                        Model = await _recurringOrderService.Load(_inputModel.Id.Value);

                        //Log
                        TransactionLogsDetailedPanel.CreateDate = Model.CreateDate;
                        // The log panel's audit values are filled only on this id branch, not when
                        // a schedule is found through its base order.
                        TransactionLogsDetailedPanel.UpdateDate = Model.UpdateDate;
                        TransactionLogsDetailedPanel.CreatedBy = Model.CreatedBy;
                        TransactionLogsDetailedPanel.LastModifiedBy = Model.LastModifiedBy;
                    }
                    else if (_inputModel.BaseOrderId.HasValue)
                    {
                        // A null result means the base order has no schedule yet, which leads to
                        // the seeding branch below.
                        var existRecurringOrder = await _recurringOrderService.LoadByBaseOrder(_inputModel.BaseOrderId.Value, _inputModel.BaseOrderType);

                        if (existRecurringOrder != null)
                        {
                            // Exist recurring order
                            Model = existRecurringOrder;
                        }
                        else
                        {
                            // New recurring order
                            Model.BaseOrderId = _inputModel.BaseOrderId;
                            // A new schedule takes its base order, customer and vendor from the
                            // input and starts active.
                            Model.BaseOrderType = _inputModel.BaseOrderType;
                            Model.Customer = _inputModel.Customer;
                            Model.Vendor = _inputModel.Vendor;
                            Model.IsActive = true;
                        }
                    }
                    else
                    {
                        // New recurring order
                        Model.BaseOrderId = _inputModel.BaseOrderId;
                        // Same seeding as above; BaseOrderId is null on this branch.
                        Model.BaseOrderType = _inputModel.BaseOrderType;
                        Model.Customer = _inputModel.Customer;
                        Model.Vendor = _inputModel.Vendor;
                        Model.IsActive = true;
                    }
                }

                //Selected Days of week
                if (Model.DaysOfWeek.IsNotEmpty())
                {
                    // Skipped when the model has no saved days; days that are not in
                    // Model.DaysOfWeek stay unticked.
                    foreach (var dayOfWeek in DaysOfWeek)
                    {
                        if (Model.DaysOfWeek.Contains(dayOfWeek.Value))
                        {
                            dayOfWeek.Select();
                        }
                    }
                }

                //Time
                _timeOfDay = DependencyLocatorBase.Resolve<TimeViewModel>();
                // The parent is set and the saved time applied before Initialize runs. The change
                // handler is attached only afterwards, so loading the saved time does not
                // recalculate NextRunDate.
                TimeOfDay.ParentViewModel = this;
                TimeOfDay.SetValue(Model.TimeOfDay, true);
                await TimeOfDay.Initialize();
                TimeOfDay.PropertyChanged += (_, e) =>
                {
                    // Only changes to hours, minutes or AM/PM trigger a recalculation; other
                    // property changes on the picker are ignored.
                    if (e.PropertyName == nameof(TimeViewModel.Hours) ||
                        e.PropertyName == nameof(TimeViewModel.Minutes) ||
                        e.PropertyName == nameof(TimeViewModel.IsAm))
                    {
                        CalculateNextRunDate();
                    }
                };
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Puts the ticked weekday and the time of day on the model, stores it and copies its new
        /// id onto the model, which the window closes with.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(OMS.View.Core.UserControls.Base.BaseChildControl window)
        {
            // The weekday and time are read back from the view state here because ticking a day or
            // moving the picker changes only the items and the picker, not Model.
            Model.DaysOfWeek = ((IRecurringOrderScheduleData)this).SelectedDaysOfWeek.ToList();
            Model.TimeOfDay = ((IRecurringOrderScheduleData)this).TimeOfDay;
            // Storing the returned id makes Model.Id set for a new schedule, which turns on
            // ShowLogsCommand.
            Model.Id = await _recurringOrderService.Save(Model);

            // Returns true whenever Save completes; an exception from Save is passed on to the
            // caller.
            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Passes this view model as the IRecurringOrderScheduleData argument, so the helper sees
        /// the view's current ticked day and time rather than the values last saved on Model.
        /// </summary>
        private void CalculateNextRunDate()
        {
            Model.NextRunDate = RecurringOrderScheduleHelper.CalculateNextRunDate(this);
        }

        /// <summary>
        /// Skip 0 starts a fresh list and raises a change for Customers, since the property now
        /// points to a new instance. Any other Skip appends. For example, with Take 20: Skip 0
        /// returns 20 rows into a new list, Skip 20 adds 5 for 25 in all, and Skip 40 returns none,
        /// so the result is false.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                _customers = new ObservableRangeCollection<CustomerShortDto>(customers);
                RaisePropertyChanged(() => Customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            return customers.Any();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Maps the shared filter onto a vendor filter, with the search text as Name and
            // ActiveState.All so inactive vendors are included. The result is materialized once
            // for AddRange and Any.
            var vendors = (await _vendorService.Search(new VendorFilter
            {
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Query = filter.Query,
                Skip = filter.Skip,
                Take = filter.Take,
                Name = filter.Search,
                ActiveState = ActiveState.All
            })).ToList();

            // Same paging rule as the customer search: Skip 0 replaces the list and announces it,
            // any other Skip appends.
            if (filter.Skip == 0)
            {
                _vendors = new ObservableRangeCollection<VendorListDto>(vendors);
                RaisePropertyChanged(() => Vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }
            return vendors.Any();
        }

        #endregion
    }
}
