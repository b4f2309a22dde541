/*
 * Edits a single driver: it loads the driver named by the Id view parameter, keeps a server-side
 * name uniqueness flag in step with the Name field, lets the user pick a linked user from a paged
 * search, and on save writes that user back and sends AddedDriver through the messenger so open
 * lists can reload. The ServerUniqueRule on Name reads that flag, so the flag must be set before
 * Name is validated.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.User;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.Driver
{
    public class DriverEditViewModel : EditViewModel<DriverDto>
    {
        #region Private members

        private readonly DriverService _driverService;
        private readonly UserService _userService;

        private bool _isNameUnique;
        private UserModel _user;
        private ObservableRangeCollection<UserModel> _users;

        #endregion
        #region .ctor
        public DriverEditViewModel(IValidationManager validationManager,ViewParams viewParams,NavigationManager navigationManager, Messenger messenger, 
            DriverService driverService, UserService userService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _driverService = driverService;
            _userService = userService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Backs the user picker; each call fetches one page, and the result tells the picker
        /// whether that page had any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

        #endregion

        #region Properties
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // The uniqueness check is started without being awaited, so typing is not blocked;
                // the flag and Name's validation update when the server answers.
                ValidateNameUnique().Forget();
            }
        }
        public UserModel User { get => _user; set { _user = value; RaisePropertyChanged(() => User); } }

        public bool IsInactive => Model.IsInactive;
        public ObservableRangeCollection<UserModel> Users => _users;
        public bool IsNameUnique => _isNameUnique;

        #endregion

        protected override void InitViewParamsInternal()
        {
            // A missing Id leaves this null, which the rest of the class treats as a new driver.
            this.Id = this.ViewParams.Get<long?>("Id");
        }

        #region Protected methods

        protected override async Task<bool> InitializeInternal()
        {
            if (Id.HasValue)
            {
                // The stored driver is loaded before base initialization runs, and the uniqueness
                // check that follows validates the loaded name.
                Model = await _driverService.Get(Id.Value);
                // The driver's user, as Save writes it back to UserId.
                _user = Model.UserId.HasValue ? new UserModel { Id = Model.UserId, Name = Model.UserName } : null;
            }

            await base.InitializeInternal();
            await ValidateNameUnique();

            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // A cleared user picker writes null, unlinking the driver from any user.
            Model.UserId = User?.Id;
            await this._driverService.Save(this.Model);
            this.Messenger.Send(EventMessageTypes.AddedDriver, this.Model);
            return true;
        }

        #endregion

        #region Private methods

        private async Task ValidateNameUnique()
        {
            // An empty name counts as unique without a server call, leaving the required rule to
            // report it.
            if (string.IsNullOrEmpty(this.Name))
            {
                this._isNameUnique = true;
            }
            else
            {
                this._isNameUnique = await this._driverService.NameUnique(Id, Name);
            }

            // Revalidating Name makes the rule read the new flag; RaiseCanExecuteChanged then lets
            // command states re-evaluate.
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var result = await _userService.Search(new UserFilter { Name = filter.Search, Take = filter.Take, Skip = filter.Skip, OrderDirection = filter.OrderDirection, OrderBy = filter.OrderBy, Query = filter.Query });
            // Skip 0 means a fresh search, so the list is replaced and Users is raised; later
            // pages are appended to the same collection.
            if (filter.Skip == 0)
            {
                _users = new ObservableRangeCollection<UserModel>(result);
                RaisePropertyChanged(() => Users);
            }
            else
            {
                Users.AddRange(result);
            }
            return result.Any();
        }

        #endregion

    }
}
