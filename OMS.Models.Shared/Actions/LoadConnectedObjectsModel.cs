/*
 * Extends IdsModel with an optional ActionType, which is null when no action is sent.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Models.Shared.Actions
{
    public class LoadConnectedObjectsModel : IdsModel
    {
        public ActionType? Action { get; set; }
    }
}
