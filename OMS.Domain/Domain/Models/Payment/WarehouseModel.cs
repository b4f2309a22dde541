using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// The warehouse a payment is taken in.
    /// </summary>
    public class WarehouseModel : IdModel
    {
    }
}
