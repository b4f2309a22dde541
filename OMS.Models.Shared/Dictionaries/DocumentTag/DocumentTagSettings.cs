using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.DocumentTag
{
    /// <summary>
    /// Lookup settings for the tags offered on one document type.
    /// </summary>
    public class DocumentTagSettings
    {
        public BusinessObjectType BusinessObjectType { get; set; }

        /// <summary>
        /// Ids of the tags the document already carries.
        /// </summary>
        public IList<long> TagIds { get; set; }

        public bool ExcludeTerminal { get; set; }

        /// <summary>
        /// Only tags that are not terminal are looked up.
        /// </summary>
        public static DocumentTagSettings NotTerminal(BusinessObjectType businessObjectType, IList<long> tagIds)
            => new DocumentTagSettings
            {
                BusinessObjectType = businessObjectType,
                TagIds = tagIds,
                ExcludeTerminal = true
            };
    }
}
