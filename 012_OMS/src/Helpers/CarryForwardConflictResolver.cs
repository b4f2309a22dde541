using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.ViewModels.Dictionary.DocumentTag;

namespace OMS.Helpers;

public class CarryForwardConflictResolver
{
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
