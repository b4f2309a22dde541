/*
 * A request listing entity ids of one business object type whose linked tag tasks are loaded.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.DocumentTag
{
    public class LoadLinkedTagTasksModel
    {
        public IList<long> Ids { get; set; }
        public BusinessObjectType EntityType { get; set; }
    }
}
