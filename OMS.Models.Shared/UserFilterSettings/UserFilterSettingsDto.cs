using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserFilterSettings
{
    /// <summary>
    /// Data Transfert Object of user filter settings
    /// </summary>
    public class UserFilterSettingsDto
    {
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Filter content
        /// </summary>
        public IDictionary<string, object> Content { get; set; }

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

        /// <summary>
        /// Initializes <see cref="UserFilterSettingsDto"/> class.
        /// </summary>
        public UserFilterSettingsDto()
        {
            // Content starts empty, so a settings object with no filters serializes as an empty
            // object instead of null.
            Content = new Dictionary<string, object>();
        }
    }
}
