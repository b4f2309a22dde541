using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Dictionary.DocumentTag;

namespace OMS.Helpers;

public class CarryForwardConflictResolver
{
    private readonly MessageDialog _messageDialog;

    public CarryForwardConflictResolver(MessageDialog messageDialog)
    {
        _messageDialog = messageDialog;
    }

    /// <summary>
    /// Asks, for each target document type with a conflict, whether the tag's carry-forward
    /// setting replaces the existing tag of that name (Yes: Replace) or the target is left out
    /// (No: Skip). One answer per target type; a later conflict of the same type is not asked again.
    /// </summary>
    public IDictionary<BusinessObjectType, DocumentTagCarryForwardConflictResolution> Resolve(
        IList<DocumentTagCarryForwardConflictDto> conflicts)
    {
        var resolutions = new Dictionary<BusinessObjectType, DocumentTagCarryForwardConflictResolution>();
        foreach (var conflict in conflicts ?? new List<DocumentTagCarryForwardConflictDto>())
        {
            if (conflict == null || resolutions.ContainsKey(conflict.TargetBusinessObjectType))
            {
                continue;
            }

            var replace = _messageDialog.Show(
                $"A {AttributeHelper.GetName(conflict.TargetBusinessObjectType)} tag named \"{conflict.ConflictingName}\" already exists. Replace it with this tag's carry-forward setting?",
                MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes;

            resolutions[conflict.TargetBusinessObjectType] = replace
                ? DocumentTagCarryForwardConflictResolution.Replace
                : DocumentTagCarryForwardConflictResolution.Skip;
        }

        return resolutions;
    }

    /// <summary>
    /// Points the target at the existing tag whose name clashed. The grid row, when one is given,
    /// is updated to match.
    /// </summary>
    public void Accept(
        DocumentTagCarryForwardTargetDto target,
        CarryForwardTargetViewModel row,
        DocumentTagCarryForwardConflictDto conflict)
    {
        // Without a target or a conflict, nothing changes, including the row.
        if (target == null || conflict == null)
        {
            return;
        }

        target.TargetDocumentTagId = conflict.ExistingDocumentTagId;
        target.TargetTagName = conflict.ConflictingName;

        if (row == null)
        {
            return;
        }

        row.LinkedTagId = conflict.ExistingDocumentTagId;
        row.LinkedTagName = conflict.ConflictingName;
    }
}
