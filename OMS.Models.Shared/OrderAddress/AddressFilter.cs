using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.OrderAddress
{
    /// <summary>
    /// Address filter
    /// </summary>
    public class AddressFilter : NameFilter
    {
        /// <summary>
        /// Session Token
        /// </summary>
        public string SessionToken { get; set; }
    }
}
