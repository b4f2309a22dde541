/*
 * Lets the user assign a picker to a set of shipping schedules whose ids arrive through view
 * parameters. During initialization, the employees of the current company are loaded into Users.
 * The view puts the user's choice into PickUsers, and SaveCommand is enabled once that list holds
 * at least one user. Save sends one update for all schedule ids and closes the hosting window when
 * the call completes.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.User;
using OMS.Schedule.Shipping.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    public class AssignPickerViewModel : BaseViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly UserService _userService;
        private readonly ShippingScheduleService _shippingScheduleService;
        private ObservableCollection<UserListItemDto> _users;
        private List<UserListItemDto> _pickUsers;

        public AssignPickerViewModel(
            NavigationManager navigationManager, 
            Messenger messenger, 
            ViewParams viewParams,
            NavigationExplorer navigationExplorer, 
            UserService userService, 
            ShippingScheduleService shippingScheduleService)
            : base(navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
            _userService = userService;
            _shippingScheduleService = shippingScheduleService;
        }

        public AsyncDelegateCommand<BaseChildControl> SaveCommand => GetAsyncCommand(() => SaveCommand, Save, CanSave);

        public ObservableCollection<UserListItemDto> Users => _users;

        public List<UserListItemDto> PickUsers { get => _pickUsers; set => _pickUsers = value; }

        public IList<long> InputModel { get; set; }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<IList<long>>("Ids"))
            {
                // InputModel is passed on as is to the update request; it stays null when the
                // "Ids" parameter is missing.
                InputModel = ViewParams.Get<IList<long>>("Ids");
            }
        }

        private bool CanSave(BaseChildControl arg)
        {
            return PickUsers != null && PickUsers.Count > 0;
        }

        private async Task<bool> Save(BaseChildControl window)
        {
            // Only one picker is sent, the first entry of PickUsers that has an Id. For picked
            // users with Ids 7 and 9, PickerId becomes 7 and the second user is ignored.
            var shippingSchedulesUpdatePickerDto = new ShippingSchedulesUpdatePickerDto
            {
                PickerId = PickUsers.Where(x => x.Id.HasValue).Select(x => x.Id.Value).First(),
                ShippingScheduleIds = InputModel
            };

            try
            {
                await _shippingScheduleService.UpdatePicker(shippingSchedulesUpdatePickerDto);
                window.Close();
                return true;
            }
            catch (WindowUiValidationException)
            {
                // A validation failure returns false and keeps the window open, so the user can
                // change the choice; other exceptions propagate.
                return false;
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // IsEmployee limits the candidates to employees; the list is read once here and is not
            // refreshed later.
            var filter = new EmployeeFilter
            {
                IsEmployee = true
            };
            
            _users = new ObservableCollection<UserListItemDto>(await _userService.SearchInCurrentCompany(filter));

            return true;
        }
    }
}
