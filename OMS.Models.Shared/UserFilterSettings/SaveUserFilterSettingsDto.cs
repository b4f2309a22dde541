using Newtonsoft.Json.Linq;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.UserFilterSettings
{
    /// <summary>
    /// Data Transfert Object to save user filter settings
    /// </summary>
    public class SaveUserFilterSettingsDto
    {
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Filter content
        /// </summary>
        public JObject Content { get; set; }

        /// <summary>
        /// Entity identifier
        /// </summary>
        public long EntityId { get; set; }

        /// <summary>
        /// Location form key
        /// </summary>
        public string FormKey { get; set; }

        /// <summary>
        /// Entity type
        /// </summary>
        public BusinessObjectType EntityType { get; set; }
    }
}
