using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.OrderPaymentTerm
{
    /// <summary>
    /// Order Payment Term Rule Dto
    /// </summary>
    public class OrderPaymentTermRuleDto : BaseDto
    {
        /// <summary>
        /// OrderPaymentTermSetting Id
        /// </summary>
        public long? OrderPaymentTermSettingId { get; set; }

        /// <summary>
        /// OrderPaymentTermSetting
        /// </summary>
        public OrderPaymentTermSettingsDto OrderPaymentTermSetting { get; set; }

        /// <summary>
        /// Customer Type Id
        /// </summary>
        public long? CustomerTypeId { get; set; }

        /// <summary>
        /// Customer Type
        /// </summary>
        public CustomerTypeDto CustomerType { get; set; }

        /// <summary>
        /// Order amount from
        /// </summary>
        public decimal? OrderAmountFrom { get; set; }

        /// <summary>
        /// Order amount to
        /// </summary>
        public decimal? OrderAmountTo { get; set; }

        /// <summary>
        /// Rule Type
        /// </summary>
        public BusinessObjectType RuleType { get; set; }
    }    
}
