/*
 * Edits one report notification setting held in a DTO. Most properties pass straight through to
 * Model via SetProperty. Customer, Vendor and User also copy the chosen entry's Id into the
 * matching id field. Time lives outside the DTO: initialization copies the time of day out of
 * Model.DateTime, and GetModel writes it back, so callers must use GetModel to get a current DTO.
 * Three paged search commands fill the Customers, Vendors and Users pick lists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.ReportNotifications;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums.ReportNotifications;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Settings.NotificationSettings;

public class ReportNotificationSettingItemViewModel : EditViewModel<ReportNotificationSettingDto>
{
    private readonly CustomerService _customerService;
    private readonly VendorService _vendorService;
    private readonly Remote.Services.User.UserService _userService;
    /// <summary>
    /// These pick lists stay null until the first search of each kind fills them.
    /// </summary>
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private ObservableRangeCollection<UserDto> _users;
    /// <summary>
    /// Holds the edited time separately from Model.DateTime. It reaches the DTO only when GetModel
    /// runs.
    /// </summary>
    private TimeSpan _time;
    public ReportNotificationSettingItemViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, CustomerService customerService, VendorService vendorService,
        Remote.Services.User.UserService userService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerService = customerService;
        _vendorService = vendorService;
        _userService = userService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
    {
        get
        {
            return GetAsyncCommand<SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
    {
        get
        {
            return GetAsyncCommand<SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand
    {
        get
        {
            return GetAsyncCommand<SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);
        }
    }

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }

    public ObservableRangeCollection<UserDto> Users
    {
        get => _users;
        set
        {
            _users = value;
            RaisePropertyChanged(() => Users);
        }
    }

    /// <summary>
    /// These properties read and write Model.
    /// </summary>
    public SalesReportType ReportType { get => Model.ReportType; set => SetProperty(() => ReportType, () => Model.ReportType, Model, value); }

    public ReportNotificationIntervalType IntervalType { get => Model.IntervalType; set => SetProperty(() => IntervalType, () => Model.IntervalType, Model, value); }

    public ReportMonthIntervalType MonthIntervalType { get => Model.MonthIntervalType; set => SetProperty(() => MonthIntervalType, () => Model.MonthIntervalType, Model, value); }

    /// <summary>
    /// The id is written before SetProperty updates the object. A null selection sets CustomerId to
    /// null.
    /// </summary>
    public CustomerShortDto Customer { get => Model.Customer; set { Model.CustomerId = value?.Id; SetProperty(() => Customer, () => Model.Customer, Model, value); } }
    
    public VendorListDto Vendor { get => Model.Vendor; set { Model.VendorId = value?.Id; SetProperty(() => Vendor, () => Model.Vendor, Model, value); } }
    
    public UserDto User { get => Model.User; set { Model.UserId = value?.Id; SetProperty(() => User, () => Model.User, Model, value); } }

    /// <summary>
    /// The setter does not touch Model, so an unsaved change lives only here until GetModel.
    /// </summary>
    public TimeSpan Time
    {
        get => _time;
        set
        {
            _time = value;
            RaisePropertyChanged(() => Time);
        }
    }

    public Shared.Common.Enums.CustomDayOfWeek Day { get => Model.Day; set => SetProperty(() => Day, () => Model.Day, Model, value); }
    
    [EmailListRule(Order = 2)]
    public string CCEmails
    {
        get => Model.CCEmails;
        set => SetProperty(() => CCEmails, () => Model.CCEmails, Model, value);
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        // Passes byAssign as true to the customer search.
        var result = await _customerService.SearchCustomersByName(filter, byAssign: true);

        // Skip of zero marks a fresh search: the list is replaced and Customers raises a change.
        // Later pages append to it, e.g. Skip 0 Take 20 replaces the list and Skip 20 adds the
        // next twenty.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            Customers.AddRange(result);
        }

        // True when this page returned at least one customer.
        return result.Any();
    }
    
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        // The search filter's text, skip and take map onto the vendor filter's fields.
        var result = await _vendorService.SearchVendors(new VendorBaseFilter()
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(result);
        }
        else
        {
            Vendors.AddRange(result);
        }

        return result.Any();
    }
    
    private async Task<bool> SearchUsersByName(SearchFilterModel filter)
    {
        var result = await _userService.SearchDto(new Models.Shared.Filter.UserFilter()
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            Users = new ObservableRangeCollection<UserDto>(result);
        }
        else
        {
            Users.AddRange(result);
        }

        return result.Any();
    }
    
    protected override Task<bool> InitializeInternal()
    {
        // Keeps only the time of day and drops the date part of the stored value.
        Time = Model.DateTime.TimeOfDay;
        CCEmails = Model.CCEmails;

        return base.InitializeInternal();
    }

    public ReportNotificationSettingDto GetModel()
    {
        // Adds Time to the minimum DateTime, so the date part is always that minimum and only the
        // time of day carries meaning. For example, 14:30 becomes 14:30 on that date.
        Model.DateTime = default(DateTime).Add(Time);
        return Model;
    }
}
