// Outcome an edit panel hands back with its parameter model.
namespace OMS.Domain.Models.Customer
{
    public enum EditPanelState
    {
        None = 0,
        Delete = 1
    }
}
