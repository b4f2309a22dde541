/*
 * Schedules a batch of selected ship orders onto one shipping day and shows them beside the orders
 * already scheduled there. InitData receives the selected orders, loads their customers and zones,
 * builds one new plan per order, and picks a starting date from the company settings.
 * CheckAvailabilityByShipping then loads the orders already scheduled on that day, builds day
 * groups from them, and ApplyPlansByDate moves the new plans into the matching group.
 * ViewNextShippingDays appends later days, and Save sends the new plans to the shipping schedule
 * service, with route creation when the company setting asks for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Models.Schedule.Common.Enums;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Settings;
using OMS.Quoting.Models;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Schedule;
using OMS.Schedule.Common.Models;
using OMS.Schedule.Shipping.Models;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule
{
    public class ScheduleShipOrderDetailedPanelViewModel : DetailedPanelViewModel
    {
        #region [ PRIVATE FIELDS ]

        private readonly ShippingScheduleService _shippingScheduleService;
        private readonly CustomerService _customerService;
        private readonly ZoneService _zoneService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly MessageDialog _messageDialog;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private DateTime? _shippingDate;
        /// <summary>
        /// The new plans built in InitData, one per selected order; they move between day groups
        /// together in ApplyPlansByDate, and their models are what Save sends.
        /// </summary>
        private IList<ScheduleShipOrderPlanViewModel> _shippingInfoPlans;
        /// <summary>
        /// Read from company settings in InitData; it decides both whether Save asks for
        /// confirmation and whether the service is told to create routes.
        /// </summary>
        private bool _autoCreateRouteOnShippingSchedule;
        
        private ObservableRangeCollection<ShipOrderScheduleListItemModel> _selectedOrders;
        /// <summary>
        /// Day groups on display; CheckAvailabilityByShipping replaces the whole collection each
        /// time, while ViewNextShippingDays appends to it.
        /// </summary>
        private ObservableRangeCollection<ScheduleShipOrderGroupItemViewModel> _shippingItems;

        #endregion

        #region ctor

        public ScheduleShipOrderDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            ShippingScheduleService shippingScheduleService,
            ITransactionNavigationHelper transactionNavigationHelper,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            CustomerService customerService,
            ZoneService zoneService,
            CompanySettingsProvider companySettingsProvider,
            MessageDialog messageDialog)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _shippingScheduleService = shippingScheduleService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _customerService = customerService;
            _zoneService = zoneService;
            _companySettingsProvider = companySettingsProvider;
            _messageDialog = messageDialog;
        }

        #endregion

        #region [ PUBLIC PROPERTIES ]

        #region [ COMMANDS ]

        /// <summary>
        /// Takes the clicked name model as its parameter, so the order and ship order references on
        /// a plan can open their documents.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        /// <summary>
        /// Enabled only while a shipping date is set, matching the early return inside
        /// CheckAvailabilityByShipping.
        /// </summary>
        public SimpleAsyncDelegateCommand CheckAvailabilityByShippingCommand => GetAsyncCommand(() => CheckAvailabilityByShippingCommand, CheckAvailabilityByShipping, CanCheckAvailabilityByShipping);
        public DelegateCommand ViewNextShippingDaysCommand => GetCommand(() => ViewNextShippingDaysCommand, ViewNextShippingDays);

        #endregion

        #region [ DATA ]

        public ObservableRangeCollection<ShipOrderScheduleListItemModel> SelectedOrders
        {
            get => _selectedOrders;
            private set
            {
                _selectedOrders = value;
                RaisePropertyChanged(() => SelectedOrders);
            }
        }

        public ObservableRangeCollection<ScheduleShipOrderGroupItemViewModel> ShippingItems
        {
            get => _shippingItems;
            private set
            {
                _shippingItems = value;
                RaisePropertyChanged(() => ShippingItems);
            }
        }

        public DateTime? ShippingDate
        {
            get => _shippingDate;
            private set
            {
                _shippingDate = value;
                RaisePropertyChanged(() => ShippingDate);
            }
        }

        #endregion

        #endregion

        #region [ PRIVATE METHODS ]

        /// <summary>
        /// Resets the date to the current UTC time and replaces both collections with empty ones,
        /// so later code works on fresh collections rather than the previous batch.
        /// </summary>
        protected override void ClearDataInternal()
        {
            _shippingDate = DateTime.UtcNow;
            RaisePropertyChanged(() => ShippingDate);
            SelectedOrders = new ObservableRangeCollection<ShipOrderScheduleListItemModel>();
            ShippingItems = new ObservableRangeCollection<ScheduleShipOrderGroupItemViewModel>();
        }

        /// <summary>
        /// Moves every new plan as one block onto the given day; it does nothing without a date or
        /// without plans.
        /// </summary>
        public void ApplyPlansByDate(DateTime? shippingDate)
        {
            if (shippingDate == null || _shippingInfoPlans == null ||
                _shippingInfoPlans.Count == 0) return;

            // The first plan's parent stands for the group holding all of them, since this method
            // always moves them together; before the first move the parent may be null, hence the
            // null-conditional calls.
            var parentDateGroup = _shippingInfoPlans
                .First()
                .ParentViewModel;

            parentDateGroup?.PlanItems.RemoveRange(_shippingInfoPlans);
            // The old group's approval state is rechecked because its plan list just shrank.
            parentDateGroup?.CheckIsApprovedShipping();

            // Days are matched by calendar date only, so a time of day on either side is ignored.
            var shipDay = ShippingItems.FirstOrDefault(x => x.Date.Date == shippingDate.Value.Date);
            if (shipDay == null)
            {
                shipDay = new ScheduleShipOrderGroupItemViewModel(new ShippingPlanSchedulingModel(){Date = shippingDate.Value, PlanItems = new List<ShippingPlanModel>(), ZoneInfos = new List<ZoneDayInfoModel>()}, this);
                // A newly created day goes to the front of the list rather than into date order,
                // so the chosen day shows first.
                ShippingItems.Insert(0, shipDay);
            }

            foreach (var plan in _shippingInfoPlans)
            {
                plan.ParentViewModel = shipDay;
                // Each plan model takes the full chosen value, time included, which is what Save
                // sends.
                plan.Model.Date = shippingDate.Value;
            }

            shipDay.PlanItems.AddRange(_shippingInfoPlans);
            shipDay.UpdateZoneInfos();

            // Drops groups left empty, including the old group if it held only these plans; for
            // example, plans alone on the 5th moved to the 7th leave the 5th empty, so it
            // disappears.
            var itemsToRemove = ShippingItems.Where(x => x.PlanItems.Count == 0).ToList();
            ShippingItems.RemoveRange(itemsToRemove);

            // CanSave depends on the day groups' approval flags, which this move can change.
            SaveCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region [ PROTECTED METHODS ]

        protected override async Task InitData(object param)
        {
            if (param == null) return;
            
            var settings = await _companySettingsProvider.Get();
            _autoCreateRouteOnShippingSchedule = settings.AutoCreateRouteOnShippingScheduled;

            // The parameter is cast to a list of schedule list items, so any other type would
            // throw here.
            var models = (IList<ShipOrderScheduleListItemModel>)param;
            SelectedOrders = new ObservableRangeCollection<ShipOrderScheduleListItemModel>(models);

            // Customers and zones are each loaded once by distinct id; orders with no customer or
            // zone, or no id on it, are left out.
            var customerIds = SelectedOrders.Where(x => x.Customer is
            {
                Id: not null
            }).Select(x => x.Customer.Id.Value).Distinct().ToList();
            
            var customers = await _customerService.LoadAdditionalInfos(customerIds);

            var shippingZoneIds = SelectedOrders.Where(x => x.ShippingZone is
            {
                Id: not null
            }).Select(x => x.ShippingZone.Id.Value).Distinct().ToList();
            
            var shippingZones = await _zoneService.LoadByIds(shippingZoneIds);
            
            _shippingInfoPlans = new List<ScheduleShipOrderPlanViewModel>();

            if (SelectedOrders.Count > 0)
            {
                foreach (var item in SelectedOrders)
                {
                    // Either lookup yields null when nothing was loaded for the id, and the
                    // fallback chains below skip that level.
                    var customer = customers.FirstOrDefault(x=>x.Id == item.Customer?.Id);
                    var shippingZone = shippingZones.FirstOrDefault(x => x.Id == item.ShippingZone?.Id);

                    var shippingPlan = new ShippingPlanModel()
                    {
                        IsNew = true,
                        CustomerName = item.Customer?.Name,
                        ShippingZone = item.ShippingZone,
                        Order = new NameModel(item.SourceOrder),
                        ShipOrder = new NameModel(item.ShipOrder)
                    };
                    // Truck and driver come from the order first, then the customer's schedule
                    // settings, then the zone's; for example, an order with no truck, a customer
                    // truck A and a zone truck B gets A.
                    shippingPlan.TruckType = item.Truck ?? customer?.ShippingScheduleSettings?.TruckType ?? shippingZone?.ShippingScheduleSettings?.TruckType;
                    shippingPlan.Driver = item.Driver ?? customer?.ShippingScheduleSettings?.Driver ?? shippingZone?.ShippingScheduleSettings?.Driver;

                    if (item.Truck != null)
                    {
                        shippingPlan.StopName = item.StopName;
                    }

                    // The stop follows the same order, customer, zone chain.
                    shippingPlan.StopName = item.StopName ?? customer?.ShippingScheduleSettings?.Stop ??
                                            shippingZone?.ShippingScheduleSettings?.Stop;

                    // Each plan view model comes from the dependency container and is initialized
                    // before it is kept.
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<ScheduleShipOrderPlanViewModel>();
                    vm.Model = shippingPlan;
                    await vm.Initialize();
                    _shippingInfoPlans.Add(vm);
                }
            }
            
            // With the tomorrow setting and a stored time, the date is tomorrow's local midnight
            // plus that many seconds, so 28800 gives 08:00 tomorrow; without a time it is this
            // moment tomorrow, and without the setting it is now.
            if (settings.ScheduleRouteForTomorrow)
            {
                if (settings.ScheduleRouteForTomorrowTime != null)
                {
                    ShippingDate = DateTime.Today.AddDays(1)
                        .Add(TimeSpan.FromSeconds((double)settings.ScheduleRouteForTomorrowTime));
                }
                else
                {
                    ShippingDate = DateTime.Now.AddDays(1);
                }
            }
            else
            {
                ShippingDate = DateTime.Now;
            }
            
            // Loads the chosen day and places the new plans into it.
            await CheckAvailabilityByShipping();
        }

        protected override bool CanSave()
        {
            // True when at least one day group is approved; a null collection yields a null count,
            // which compares as false.
            return ShippingItems?.Count(x => x.ApproveShippingByThisDay) > 0;
        }

        protected override async Task Save()
        {
            // Confirmation is asked only when routes will be created; answering no returns without
            // saving.
            if (_autoCreateRouteOnShippingSchedule)
            {
                var confirmation = await _messageDialog.ShowYesNoQuestion("Would you like to save the changes and create routes based on these shipping schedule entries?");

                if (!confirmation)
                {
                    return;
                }
            }

            // The panel's plans are stored on their chosen day (with routes when the setting asks)
            // before it closes; a refused request leaves it open.
            if (await _shippingScheduleService.ScheduleShipping(_shippingInfoPlans.Select(x => x.Model).ToList(), _autoCreateRouteOnShippingSchedule))
            {
                await base.Save();
            }
        }

        protected async Task CheckAvailabilityByShipping()
        {
            // Without a date there is no day to search, so the current groups stay as they are.
            if (ShippingDate == null) return;
            
            // The busy state is cleared in the finally block, so a failing search does not leave
            // it on.
            Wait(true);
            try
            {

                // The range runs from the chosen day's midnight to 23:59:59, and the selected ship
                // orders are skipped so they appear only once, as the new plans.
                var items = await _shippingScheduleService.Search(new ShippingScheduleFilter()
                {
                    Bucket = ShipOrderSchedulingBucket.Next,
                    StartDate = ShippingDate.Value.Date,
                    EndDate = ShippingDate.Value.Date.AddDays(1).AddSeconds(-1),
                    SkippedIds = SelectedOrders.Select(x=>x.ShipOrder.Id.Value).ToList(),
                    ViewAll = true,
                    Skip = 0,
                    Take = int.MaxValue
                });

                var mappedItems = MapShippingInfo(items.ToList());
                // Replacing the collection drops the old day groups; ApplyPlansByDate then
                // detaches the plans from their previous group and places them in the new list.
                ShippingItems = new ObservableRangeCollection<ScheduleShipOrderGroupItemViewModel>(mappedItems.Select(x=>new ScheduleShipOrderGroupItemViewModel(x, this)).ToList());
                ApplyPlansByDate(ShippingDate);
            
            }
            finally
            {
                Wait(false);
            }
            // Raised only after a search that did not throw.
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Turns search results into one group per calendar day, dropping items with no schedule
        /// date.
        /// </summary>
        private IList<ShippingPlanSchedulingModel> MapShippingInfo(IList<ShipOrderScheduleListItemModel> items)
        {
            var groups = new List<ShippingPlanSchedulingModel>();

            foreach (var orderByDateGroup in items.Where(x=>x.ShippingScheduleDate != null).GroupBy(x=>x.ShippingScheduleDate.Value.Date).ToList())
            {
                // The group date is midnight of that day; unlike a group created in
                // ApplyPlansByDate, no zone info list is set here.
                var group = new ShippingPlanSchedulingModel()
                {
                    Date = orderByDateGroup.Key.Date,
                    PlanItems = new List<ShippingPlanModel>()
                };

                foreach (var orderByCustomerGroup in orderByDateGroup)
                {
                    // Each result becomes one plan, not marked new, that copies the order's own
                    // customer, zone, stop, truck and driver with no fallback.
                    var shippingPlan = new ShippingPlanModel()
                    {
                        CustomerName = orderByCustomerGroup.Customer?.Name,
                        ShippingZone = orderByCustomerGroup.ShippingZone,
                        Date = group.Date,
                        StopName = orderByCustomerGroup.StopName
                    };
                    shippingPlan.TruckType = orderByCustomerGroup.Truck;
                    shippingPlan.Driver = orderByCustomerGroup.Driver;
                    shippingPlan.Order = new NameModel(orderByCustomerGroup.SourceOrder);
                    shippingPlan.ShipOrder = new NameModel(orderByCustomerGroup.ShipOrder);
                    group.PlanItems.Add(shippingPlan);
                }
                
                groups.Add(group);
            }

            return groups;
        }

        /// <summary>
        /// Loads the five days after the latest day on display; for example, with the 10th last, it
        /// searches the 11th through the 15th at 23:59:59.
        /// </summary>
        private async void ViewNextShippingDays()
        {
            var lastPlanningDate = ShippingItems.Max(x => x.Date).Date;
            var startDate = lastPlanningDate.AddDays(1);
            var endDate = lastPlanningDate.AddDays(5);

            var items = await _shippingScheduleService.Search(new ShippingScheduleFilter()
            {
                Bucket = ShipOrderSchedulingBucket.Next,
                StartDate = startDate,
                EndDate = endDate.AddDays(1).AddSeconds(-1),
                Skip = 0,
                Take = int.MaxValue,
                SkippedIds = SelectedOrders.Select(x=>x.ShipOrder.Id.Value).ToList()
            });
            
            var newItems = new ObservableRangeCollection<ScheduleShipOrderGroupItemViewModel>(MapShippingInfo(items.ToList()).Select(x=> new ScheduleShipOrderGroupItemViewModel(x, this)).ToList());

            var addedDates = new List<DateTime>();

            // Placeholder days are listed from the start date while before the end date, so with
            // the example above the 11th through the 14th.
            for (var i = startDate; i < endDate; i = i.AddDays(1))
            {
                addedDates.Add(i);
            }

            foreach (var date in addedDates)
            {
                // A placeholder is added only where the search returned nothing for that date, so
                // each listed day shows even when empty.
                if (newItems.FirstOrDefault(x => x.Date.Date == date.Date) == null)
                {
                    newItems.Add(new ScheduleShipOrderGroupItemViewModel(
                        new ShippingPlanSchedulingModel(){Date = date, PlanItems = new List<ShippingPlanModel>()}, this));
                }
            }
            
            // New groups are sorted by date and appended after the existing ones; all of them fall
            // after the previous last date.
            ShippingItems.AddRange(newItems.OrderBy(x=>x.Date));
        }

        private bool CanCheckAvailabilityByShipping() => ShippingDate != null;

        private void OpenLinkedDocument(INameModel model)
        {
            // A missing model or id opens nothing; otherwise the business object type tells the
            // helper which kind of transaction to open.
            if (model == null || model.Id == null) return;

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType,
                model.Id);
        }
        
        #endregion

    }
}
