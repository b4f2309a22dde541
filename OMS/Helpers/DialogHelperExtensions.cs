using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.DocumentTag;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.UserControls;
using OMS.Shared.Common.Enums;
using OMS.UserControls.DocumentTags.Dialogs;
using OMS.Utils.Helpers;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Locators;

namespace OMS.Helpers
{
    /// <summary>
    /// Dialogs opened by the kind of result they give back.
    /// </summary>
    public static class DialogHelperExtensions
    {
        /// <summary>
        /// The dialog of each result type: how it is opened from the parameters it is given.
        /// </summary>
        private static readonly Dictionary<Type, Func<ViewParams, Task<object>>> Dialogs = new()
        {
            [typeof(AssignDocumentTagDialogResult)] = async parameters => await ShowAssignDocumentTagDialog(parameters)
        };

        /// <summary>
        /// Opens the dialog that gives a TResult, with the parameters the caller sets; null when
        /// the dialog is cancelled or no dialog gives that result.
        /// </summary>
        public static async Task<TResult> ShowDialog<TResult>(this DialogHelper dialogHelper, bool isDialog, Action<ViewParams> configure)
            where TResult : class
        {
            var parameters = new ViewParams { IsDialog = isDialog };
            configure?.Invoke(parameters);

            return Dialogs.TryGetValue(typeof(TResult), out var show)
                ? await show(parameters) as TResult
                : null;
        }

        /// <summary>
        /// Whether the current user may do the inventory operation. Without the access the
        /// no-access dialog tells so, and the answer is false.
        /// </summary>
        public static async Task<bool> CheckAccess(this DialogHelper dialogHelper, ManageInventoryTypes type)
        {
            UserRoles userRole = type switch
            {
                ManageInventoryTypes.CreateLabel => UserRoles.Allow_To_Edit_Or_Assign_Orders_Labels,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };

            var check = await DependencyLocatorBase.DependencyContainer.Resolve<AuthService>().CheckUserRole(userRole);
            if (check?.IsAllowed == true)
            {
                return true;
            }

            // The no-access dialog reads the role it tells about from the view params.
            var viewParams = DependencyLocatorBase.DependencyContainer.Resolve<ViewParams>();
            viewParams["InputParameter"] = userRole;
            await new DialogControl<object>(typeof(NoAccessDialog)).ShowDialog();

            return false;
        }

        /// <summary>
        /// The assign-tag dialog for the business object type and number given; a confirmed tag
        /// is remembered for the tag service's SetTagToBusinessObject that follows.
        /// </summary>
        private static async Task<AssignDocumentTagDialogResult> ShowAssignDocumentTagDialog(ViewParams parameters)
        {
            var viewParams = DependencyLocatorBase.DependencyContainer.Resolve<ViewParams>();
            viewParams["InputModel"] = new AssignDocumentTagDialogInputModel
            {
                EntityType = parameters.Get<BusinessObjectType>("BusinessObjectType"),
                EntityIds = new List<long>(),
                SingleEntityNumber = parameters.Get<string>("BusinessObjectAbbreviatedName"),
                PreselectedTagId = null
            };

            var result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(AssignDocumentTagDialog)).ShowDialog();

            if (result?.Tag != null)
            {
                DocumentTagService.RememberAssignment(new AssignDocumentTagModel
                {
                    DocumentTagId = result.Tag.Id,
                    Task = result.Task,
                    CompleteLinkedTasks = result.CompleteLinkedTasks,
                    UpdateRequestedPickupDate = result.RequestedPickupDateChanged,
                    RequestedPickupDate = result.RequestedPickupDate
                });
            }

            return result;
        }
    }
}
