/*
 * Names one rule by Guid and a list of entity ids that share one entity type.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.DataViewer;

public class RemoveAutomationRuleFromEntitiesModel
{
    public Guid RuleId { get; set; }
    public BusinessObjectType EntityType { get; set; }
    public IList<long> EntityIds { get; set; }
}
