/*
 * Adds a nullable customer type id to the ids carried by IdsModel.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer;

public class CustomerChangeTypeDto : IdsModel
{
    public long? CustomerTypeId { get; set; }
}
