/*
 * Shows a searchable list of users in a child window and returns the one picked. Initialization
 * loads the list through the user service and replaces the collection's contents. While a list is
 * loaded, each item's property changes are watched through weak event handlers, so the commands
 * re-check whether they can run. Assign writes the first selected item into the shared view
 * parameters under "OutputParameter" and closes the window, and the caller reads the result back
 * from there.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.User;
using OMS.Navigation;
using OMS.Remote.Services.User;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.User
{
    public class AssignUserViewModel : BaseViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly UserService _userService;

        private ObservableRangeCollection<UserListItemModel> _users = new ObservableRangeCollection<UserListItemModel>();

        private string _search;

        private readonly long? _currentAssignedUserId;
        public AssignUserViewModel(NavigationManager navigationManager, UserService userService, ViewParams viewParams, Messenger messenger, NavigationExplorer navigationExplorer)
            : base(navigationManager, messenger, viewParams)
        {
            _userService = userService;
            _navigationExplorer = navigationExplorer;
            _currentAssignedUserId = viewParams.Get<long?>("CurrentAssignedUserId");
        }

        public ObservableRangeCollection<UserListItemModel> Users
        {
            get => _users;
        }

        public string Search
        {
            get => _search;
            set => SetProperty(() => Search, ref _search, value);
        }

        public DelegateCommand AssignCommand => GetCommand<DelegateCommand, BaseChildControl>(() => AssignCommand, Assign);
        public DelegateCommand ClearSearchCommand => GetCommand(() => ClearSearchCommand, ClearSearch);

        protected override Task<bool> InitializeInternal()
        {
            // SearchByName is async void and is not awaited, so the base initialization finishes
            // before the users arrive.
            SearchByName();
            return base.InitializeInternal();
        }

        private async void SearchByName(string itemName = null)
        {
            // Handlers come off the old items before the list is cleared, so replaced items no
            // longer trigger command refreshes.
            UnSubscribeItemsChanged();

            var data = (await _userService.SearchByName(itemName));

            Users.Clear();
            Users.AddRange(data);

            SubscribeItemsChanged();
        }

        private void Assign(BaseChildControl window)
        {
            // If no item is selected, FirstOrDefault stores null, so the caller gets null as the
            // result.
            ViewParams["OutputParameter"] = Users.FirstOrDefault(x => x.IsSelected);
            _navigationExplorer.CloseWindow(window);
        }

        private void ClearSearch()
        {
            Search = null;
        }

        private void SubscribeItemsChanged()
        {
            foreach (var expenseItem in Users)
            {
                // An empty property name subscribes to changes of every property on the item,
                // IsSelected included.
                PropertyChangedEventManager.AddHandler(expenseItem, ExpenseItemModel_PropertyChanged, string.Empty);
            }
        }

        private void UnSubscribeItemsChanged()
        {
            foreach (var expenseItem in Users)
            {
                PropertyChangedEventManager.RemoveHandler(expenseItem, ExpenseItemModel_PropertyChanged, string.Empty);
            }
        }

        /// <summary>
        /// A change on any user row makes the commands re-evaluate whether they can execute.
        /// </summary>
        private void ExpenseItemModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseCanExecuteChanged();
        }
    }
}
