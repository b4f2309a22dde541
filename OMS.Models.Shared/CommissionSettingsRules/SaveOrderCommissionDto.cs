/*
 * Saves an entity's order commission lines; the identifying fields come from IdEntityTypeDto.
 */
namespace OMS.Models.Shared.CommissionSettingsRules;

using System.Collections.Generic;

public class SaveOrderCommissionDto : IdEntityTypeDto
{
    public IList<OrderCommissionItemDto> CommissionItems { get; set; }
}
