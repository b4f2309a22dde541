/*
 * Assigns a general label to entities of one type, addressed by long ids or Guids, with a
 * create-task flag and its task details.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.DocumentTag
{
    public class AssignGeneralTagModel
    {
        public BusinessObjectType EntityType { get; set; }
        public IList<long> EntityIds { get; set; }
        public IList<Guid> EntityUids { get; set; }
        public long LabelId { get; set; }
        public bool CreateTask { get; set; }
        public AssignGeneralTagTaskModel Task { get; set; }
    }
}
