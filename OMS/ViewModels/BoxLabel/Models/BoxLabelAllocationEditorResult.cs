/*
 * Carries the allocation dialog's answer back. BoxLabelViewModel applies Items to the row only
 * when IsApplied is true. Items starts as an empty list, never null, and FailureReason records why
 * validation did not pass.
 */
using OMS.Shared.Common.Enums.ContainerAllocation;
using OMS.Shared.Common.Managers.ContainerAllocation.Models;
using System.Collections.Generic;

namespace OMS.ViewModels.BoxLabel.Models
{
    public class BoxLabelAllocationEditorResult
    {
        public BoxLabelAllocationEditorResult()
        {
            Items = new List<ContainerAllocationItemModel>();
        }

        public bool IsApplied { get; set; }

        public IList<ContainerAllocationItemModel> Items { get; set; }

        public ContainerAllocationValidationFailureReason FailureReason
        {
            get; set;
        }
    }
}
