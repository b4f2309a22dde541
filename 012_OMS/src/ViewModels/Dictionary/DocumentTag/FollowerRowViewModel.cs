using MireDex.Client.ViewModels;
using OMS.Domain.Models.User;

namespace OMS.ViewModels.Dictionary.DocumentTag
{
    /// <summary>
    /// Row holding one selected user.
    /// </summary>
    public class FollowerRowViewModel : NotificationObject
    {
        private UserModel _selectedUser;

        public UserModel SelectedUser => _selectedUser;
    }
}
