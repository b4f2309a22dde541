/*
 * Names the pick order whose checking starts, and may add the current user as a checker.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PickOrder.Params
{
    public class StartCheckingModel : IdModel
    {
        public bool AssignCurrentUserToCheckers { get; set; }
    }
}
