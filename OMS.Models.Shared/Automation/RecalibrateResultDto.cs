/*
 * Outcome of recalibrating one entity type's view: the view name, added, updated and removed
 * counts, an error message, and the Guids of rules listed as blocking it, empty by default.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Automation
{
    public class RecalibrateResultDto
    {
        /// <summary>
        /// The entity type whose view was recalibrated.
        /// </summary>
        public BusinessObjectType EntityType { get; set; }

        public string ViewName { get; set; }

        public int AddedCount { get; set; }

        public int UpdatedCount { get; set; }

        public int RemovedCount { get; set; }

        public string ErrorMessage { get; set; }

        public IList<Guid> BlockedByRules { get; set; } = new List<Guid>();
    }
}
