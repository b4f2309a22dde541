/*
 * Base class for report view models that filter by sales representative, alternate sales
 * representative, e-commerce channel and user. InitializeSalesRepsInternal loads the channels and
 * sales reps from the services. It then picks the default rep and whether the rep filter can
 * change, based on the current user's roles. Finally it passes the loaded reps to
 * ApplySalesRepRestrictions, which sets the alternate-rep default, selection and lock. ClearFilter
 * puts back the defaults that initialization captured. Before initialization those defaults are
 * null, so the selections clear to empty. SearchUsersByName fills the Users list one page at a
 * time for a user lookup.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.ECommerce.Models.Channel;
using OMS.Helpers.Security;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports
{
    public abstract class BaseSalesRepReportViewModel<TModel, TFilter, TListItemModel> : BaseReportViewModel<TModel, TFilter, TListItemModel>
         where TModel : IIdModel
        where TFilter : BaseReportFilter
        where TListItemModel : IBaseListItemModel
    {
        protected readonly SalesRepresentativeService SalesRepService;
        protected readonly SecurityManager SecurityManager;
        protected readonly ECommerceChannelService ECommerceChannelService;
        protected readonly UserService UserService;

        private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
        /// <summary>
        /// Protected backing field, so a derived class can preset the selection before
        /// initialization. Writing the field directly raises no property change notification.
        /// </summary>
        protected ObservableRangeCollection<SalesRepresentativeDto> SelectedSalesRepsField;
        private bool _canChangeSalesRep;

        /// <summary>
        /// Passed to GetAllDtoWithNoRep when InitializeSalesRepsInternal loads the list, so a
        /// derived class must set it before that call for it to have any effect.
        /// </summary>
        protected bool ShowInactiveSalesReps = true;

        /// <summary>
        /// Both collections start empty rather than null, so the SelectedChannels.Any() check
        /// during initialization works even when nothing was preselected.
        /// </summary>
        protected ObservableCollection<ECommerceChannelListItemDto> channels = new();
        protected ObservableCollection<ECommerceChannelListItemDto> selectedChannels = new();
        protected bool excludeChannels;

        /// <summary>
        /// Set only for users in the EcommerceAccountManagers role. For everyone else it stays
        /// null, so ClearFilter resets SelectedUser to null.
        /// </summary>
        private UserModel _defaultUser;
        private UserModel _selectedUser;

        private ObservableRangeCollection<UserModel> _users;

        /// <summary>
        /// Built here, not injected. Its Resolve result is recomputed from SecurityManager on every
        /// ApplySalesRepRestrictions call.
        /// </summary>
        private readonly ISalesRepFilterRestrictionHelper _salesRepFilterRestrictionHelper = new SalesRepFilterRestrictionHelper();

        protected BaseSalesRepReportViewModel(ViewParams viewParams, ISearchService<TModel, TFilter> service, NavigationManager navigationManager, Messenger messenger,
            SalesRepresentativeService salesRepService, SecurityManager securityManager, ECommerceChannelService eCommerceChannelService, DynamicDictionaryService dynamicDictionaryService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, UserService userService, NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, navigationExplorer)
        {
            SalesRepService = salesRepService;
            SecurityManager = securityManager;
            ECommerceChannelService = eCommerceChannelService;
            UserService = userService;
        }

        /// <summary>
        /// Exposes SearchUsersByName to the view as an async command that takes the paging and name
        /// filter.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);
            }
        }

        /// <summary>
        /// Set during initialization from the current user's own sales rep and used by ClearFilter
        /// to restore the rep selection.
        /// </summary>
        public SalesRepresentativeDto DefaultSalesRep { get; set; }
        public ObservableRangeCollection<SalesRepresentativeDto> SalesReps
        {
            get
            {
                return _salesReps;
            }
            set
            {
                _salesReps = value;
                RaisePropertyChanged(() => SalesReps);
            }
        }
        public ObservableRangeCollection<SalesRepresentativeDto> SelectedSalesReps
        {
            get
            {
                return SelectedSalesRepsField;
            }
            set
            {
                SelectedSalesRepsField = value;
                RaisePropertyChanged(() => SelectedSalesReps);
            }
        }
        /// <summary>
        /// Starts as true and keeps that value until ApplySalesRepRestrictions overwrites it from
        /// the resolved restriction.
        /// </summary>
        private bool _canChangeAltSalesRep = true;
        public bool CanChangeAltSalesRep
        {
            get
            {
                return _canChangeAltSalesRep;
            }
            set
            {
                _canChangeAltSalesRep = value;
                RaisePropertyChanged(() => CanChangeAltSalesRep);
            }
        }
        /// <summary>
        /// Assigned only when the resolved restriction has RestrictAltSalesRep set; otherwise it
        /// keeps its previous value.
        /// </summary>
        public SalesRepresentativeDto DefaultAltSalesRep { get; set; }
        public bool CanChangeSalesRep
        {
            get
            {
                return _canChangeSalesRep;
            }
            set
            {
                _canChangeSalesRep = value;
                RaisePropertyChanged(() => CanChangeSalesRep);
            }
        }
        private ObservableRangeCollection<SalesRepresentativeDto> _altSalesReps;
        public ObservableRangeCollection<SalesRepresentativeDto> AltSalesReps
        {
            get
            {
                return _altSalesReps;
            }
            set
            {
                _altSalesReps = value;
                RaisePropertyChanged(() => AltSalesReps);
            }
        }

        private ObservableRangeCollection<SalesRepresentativeDto> _selectedAltSalesReps;
        public ObservableRangeCollection<SalesRepresentativeDto> SelectedAltSalesReps
        {
            get
            {
                return _selectedAltSalesReps;
            }
            set
            {
                _selectedAltSalesReps = value;
                RaisePropertyChanged(() => SelectedAltSalesReps);
            }
        }
        public ObservableCollection<ECommerceChannelListItemDto> Channels
        {
            get
            {
                return channels;
            }
            set
            {
                channels = value;
                RaisePropertyChanged(() => Channels);
            }
        }
        public ObservableCollection<ECommerceChannelListItemDto> SelectedChannels
        {
            get
            {
                return selectedChannels;
            }
            set
            {
                selectedChannels = value;
                RaisePropertyChanged(() => SelectedChannels);
            }
        }
        public bool ExcludeChannels
        {
            get
            {
                return excludeChannels;
            }
            set
            {
                excludeChannels = value;
                RaisePropertyChanged(() => ExcludeChannels);
            }
        }
        public UserModel SelectedUser
        {
            get
            {
                return _selectedUser;
            }
            set
            {
                _selectedUser = value;
                RaisePropertyChanged(() => SelectedUser);
            }
        }
        public ObservableRangeCollection<UserModel> Users
        {
            get
            {
                return _users;
            }
            set
            {
                _users = value;
                RaisePropertyChanged(() => Users);
            }
        }

        /// <summary>
        /// Fills the filter lists and defaults in a fixed order: user, then channels, then reps,
        /// then alternate-rep restrictions. Returns true once every step has completed.
        /// </summary>
        protected async Task<bool> InitializeSalesRepsInternal()
        {
            // An e-commerce account manager gets their own user as both the default and the
            // selected user. The field is written directly, so the notification is raised
            // explicitly.
            if (SecurityManager.CurrentUser.Roles.Contains(UserRoles.EcommerceAccountManagers))
            {
                var currentUser = await UserService.Get(SecurityManager?.CurrentUser?.Id);
                _defaultUser = currentUser;
                _selectedUser = _defaultUser;
                RaisePropertyChanged(() => SelectedUser);
            }

            // Skip 0 with Take int.MaxValue requests every channel in a single page.
            var channels = await ECommerceChannelService.Search(new SearchFilterModel() { Skip = 0, Take = int.MaxValue });
            Channels = new ObservableCollection<ECommerceChannelListItemDto>(channels);

            // A preselected channel is replaced by the freshly loaded channel that has the same
            // CustomerId, so the selection holds objects taken from Channels. Preselected entries
            // without a CustomerId are dropped. For example, a preselection with CustomerIds {5,
            // null} against loaded channels 5 and 7 becomes just the loaded channel 5.
            if (SelectedChannels.Any())
            {
                var alreadyPrefilledSelectedChannelCustomerIds = SelectedChannels.Where(s => s.CustomerId.HasValue).Select(s => s.CustomerId).ToArray();
                var updatedSelectedChannels = Channels.Where(s => s.CustomerId.HasValue).Where(s => alreadyPrefilledSelectedChannelCustomerIds.Contains(s.CustomerId.Value)).Select(s => s);
                SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(updatedSelectedChannels);
            }

            var salesReps = await SalesRepService.GetAllDtoWithNoRep(ShowInactiveSalesReps);


            // AltSalesReps and SalesReps are separate collection objects built from the same
            // loaded list.
            AltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);

            SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);

            // For non-admins, the filter is forced to the user's own rep and locked. The -1
            // fallback applies when there is no current sales rep, so only an entry with Id -1
            // could match.
            if (!SecurityManager.CurrentUser.Roles.Contains(UserRoles.OMAdminApp))
            {
                DefaultSalesRep = salesReps.FirstOrDefault(x => x.Id == (SecurityManager.CurrentSalesRep?.Id ?? -1));
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(new[] { DefaultSalesRep });
                CanChangeSalesRep = false;
            }
            else
            {
                // An admin who is also a sales rep gets their own rep preselected only when
                // nothing is selected yet, so a preset selection survives. Either way, admins may
                // change the rep.
                if (SecurityManager.CurrentUser.Roles.Contains(UserRoles.SalesRepresentatives))
                {
                    DefaultSalesRep = salesReps.FirstOrDefault(x => x.Id == SecurityManager.CurrentSalesRep?.Id);
                    if (SelectedSalesReps == null || SelectedSalesReps.Count == 0)
                    {
                        if (DefaultSalesRep != null)
                        {
                            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(new[] { DefaultSalesRep });
                        }
                    }
                    CanChangeSalesRep = true;
                }
                else
                {
                    CanChangeSalesRep = true;
                }
            }

            // Runs after the main rep setup, so the alternate-rep defaults are resolved against
            // the same loaded list.
            ApplySalesRepRestrictions(salesReps);

            return true;
        }

        /// <summary>
        /// When the restriction locks the alternate rep, the default is the matching entry from
        /// availableSalesReps. If the list is null or has no match, it falls back to the
        /// restriction's own rep object, and it is null when there is no own rep. The selection is
        /// replaced with EnforcedAltSelection. CanChangeAltSalesRep is updated in every case.
        /// </summary>
        protected void ApplySalesRepRestrictions(IList<SalesRepresentativeDto>? availableSalesReps)
        {
            var restriction = _salesRepFilterRestrictionHelper.Resolve(SecurityManager);

            if (restriction.RestrictAltSalesRep)
            {
                DefaultAltSalesRep = restriction.OwnSalesRep != null
                    ? availableSalesReps?.FirstOrDefault(x => x.Id == restriction.OwnSalesRep.Id) ?? restriction.OwnSalesRep
                    : null;
                SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(
                    restriction.EnforcedAltSelection(availableSalesReps));
            }

            CanChangeAltSalesRep = restriction.CanChangeAltSalesRep;
        }


        protected override async Task ClearFilter()
        {
            // The base filter is cleared first, and this class's defaults are restored afterwards.
            await base.ClearFilter();

            if (DefaultSalesRep != null)
            {
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(new[] { DefaultSalesRep });
            }
            else
            {
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
            }

            // The alternate selection is emptied before the restrictions run. An unrestricted user
            // ends with no alternate reps, while a restricted one gets the enforced selection
            // back. AltSalesReps is preferred, with SalesReps used when it is null.
            SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
            ApplySalesRepRestrictions(AltSalesReps?.ToList()
                                      ?? SalesReps?.ToList());


            // The field is written and then notified, as with ExcludeChannels below.
            selectedChannels = new ObservableRangeCollection<ECommerceChannelListItemDto>();
            RaisePropertyChanged(() => SelectedChannels);

            excludeChannels = false;
            RaisePropertyChanged(() => ExcludeChannels);

            SelectedUser = _defaultUser;
        }

        /// <summary>
        /// Builds a UserFilter from the name filter. For the UOMWarehouseSelector role it also
        /// limits the search to the current user's warehouse when one is set. A request with Skip 0
        /// replaces Users, and any other Skip appends to it. For example, Skip 0 followed by Skip
        /// 20 yields both pages in one list. Appending needs an earlier Skip 0 call to have created
        /// Users. Returns whether this page contained any users.
        /// </summary>
        protected virtual async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var nameFilterModel = filter.GetNameFilter();
            var userFilter = new UserFilter()
            {
                Name = nameFilterModel.Name,
                Skip = nameFilterModel.Skip,
                Take = nameFilterModel.Take
            };
            if (SecurityManager.CurrentUser.Roles.Contains(UserRoles.UOMWarehouseSelector))
            {
                if (SecurityManager.CurrentUser?.WarehouseId is {} warehouseId)
                {
                    userFilter.WarehouseId = warehouseId;
                }
            }
            var users = await UserService.Search(userFilter);
            // Reuses the result when it is already an array, so the sequence is enumerated only
            // once for both the list update and the Any check.
            var usersArr = users as UserModel[] ?? users.ToArray();
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserModel>(usersArr);
            }
            else
            {
                Users.AddRange(usersArr);
            }

            return usersArr.Any();
        }
        /// <summary>
        /// Returns null without calling the service when no id is given.
        /// </summary>
        protected async Task<UserModel> GetUserByIdAsync(long? userId)
        {
            if (!userId.HasValue)
            {
                return null;
            }

            return await UserService.Get(userId);
        }
    }
}
