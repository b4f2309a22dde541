/*
 * Request that pairs a list of pick order ids with a list of picker ids.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.PickOrder;

public class AssignPickersModel
{
    public IList<long> PickOrderIds { get; set; }

    public IList<long> PickerIds { get; set; }
}
