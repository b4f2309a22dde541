/*
 * Builds one selectable row for each target type that the carry-forward matrix allows for a source
 * type, filling each row from the configured target of that type when one exists.
 */
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Dictionary.DocumentTag;

namespace OMS.Helpers;

public class CarryForwardTargetBuilder
{
    public IList<CarryForwardTargetViewModel> BuildFor(BusinessObjectType sourceType,
        IList<DocumentTagCarryForwardTargetDto>? configured)
    {
        var existingTargets = configured ?? new List<DocumentTagCarryForwardTargetDto>();

        var targetTypes = DocumentTagCarryForwardMatrix.GetTargetTypes(sourceType);

        return targetTypes
            .Select(targetType =>
            {
                // Only the first configured entry for a type is used, and configured types outside
                // the matrix are ignored; with no entry the row stays unselected and unlinked.
                var existingTarget = existingTargets.FirstOrDefault(c => c.TargetBusinessObjectType == targetType);
                return new CarryForwardTargetViewModel
                {
                    TargetType = targetType,
                    LinkedTagId = existingTarget?.TargetDocumentTagId,
                    LinkedTagName = existingTarget?.TargetTagName,
                    IsSelected = existingTarget?.Enabled == true
                };
            })
            .ToList();
    }
}
