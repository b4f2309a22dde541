using System.Threading.Tasks;
using MireDex.Client.Utils;
using MireDex.Common.IoC;
using OMS.Domain.Models.User;
using OMS.Navigation;

namespace OMS.ViewModels.Dictionary.SalesRepresentative
{
    /// <summary>
    /// Opens the user editor prefilled with the typed name, as the pick order screens do.
    /// </summary>
    public static class UsersHelper
    {
        /// <summary>
        /// Returns the created user, or null when the editor was cancelled.
        /// </summary>
        public static Task<UserModel> CreateNewUser(string name)
        {
            var viewParams = IocContainerProvider.Instance.Resolve<ViewParams>();
            viewParams["Id"] = null;
            viewParams["AddNewSearch"] = name;

            var navigationExplorer = IocContainerProvider.Instance.Resolve<NavigationExplorer>();
            return Task.FromResult(navigationExplorer.ShowUserEditDialog().GetOutputResult<UserModel>());
        }
    }
}
