/*
 * Reports what a per-item change, such as a default quantity or box count change, did. The three
 * flags each compare against Outcome, so at most one is true. The view model repeats the change
 * after a decision or confirmation and uses the size of DiscardedManuallyEditedBoxes, which starts
 * empty, in the confirmation prompt.
 */
using OMS.Shared.Common.Managers.ContainerAllocation.Models;
using OMS.ViewModels.BoxLabel.Enums;
using System.Collections.Generic;

namespace OMS.ViewModels.BoxLabel.Models
{
    public class BoxLabelLifecycleResult
    {
        public BoxLabelLifecycleResult()
        {
            DiscardedManuallyEditedBoxes = new List<ContainerAllocationItemModel>();
        }

        public BoxLabelLifecycleOutcome Outcome { get; set; }

        public bool IsApplied => Outcome == BoxLabelLifecycleOutcome.Applied;

        public bool RequiresDecision => Outcome == BoxLabelLifecycleOutcome.DecisionRequired;

        public bool RequiresConfirmation => Outcome == BoxLabelLifecycleOutcome.ConfirmationRequired;

        public IList<ContainerAllocationItemModel> DiscardedManuallyEditedBoxes{ get; set; }
    }
}
