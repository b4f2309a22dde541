// Outcome an edit panel hands back with its parameter model; read by CustomerAchAccountEditPanelViewModel, not in the first commit.
namespace OMS.Domain.Models.Customer
{
    public enum EditPanelState
    {
        None = 0,
        Delete = 1
    }
}
