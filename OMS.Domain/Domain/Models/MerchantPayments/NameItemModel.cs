namespace OMS.Domain.Models.MerchantPayments
{
    /// <summary>
    /// An option picked from a list, given by its id.
    /// </summary>
    public class NameItemModel
    {
        public long? Id { get; set; }
    }
}
