/*
 * Holds the user chosen in one follower row and tells the view whether a user with an id is set.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Models.User;

namespace OMS.ViewModels.Dictionary.DocumentTag
{
    public class FollowerRowViewModel : NotificationObject
    {
        private UserModel _selectedUser;

        /// <summary>
        /// The setter also raises IsUserSelected, because that value is computed from the same
        /// field.
        /// </summary>
        public UserModel SelectedUser
        {
            get => _selectedUser;
            set
            {
                _selectedUser = value;
                RaisePropertyChanged(() => SelectedUser);
                RaisePropertyChanged(() => IsUserSelected);
            }
        }

        /// <summary>
        /// A user with an id is chosen in the row.
        /// </summary>
        public bool IsUserSelected => _selectedUser?.Id != null;
    }
}
