/*
 * Request that pairs a list of pick order ids with a list of checker ids.
 */
namespace OMS.Models.Shared.PickOrder;

public class AssignCheckersModel
{
    public IList<long> PickOrderIds { get; set; }

    public IList<long> CheckerIds { get; set; }
}
