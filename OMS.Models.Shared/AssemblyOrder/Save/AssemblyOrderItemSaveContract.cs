/*
 * Save input for one assembly order line, nesting child lines of the same shape through
 * ChildItems. The ids, quantities and money values are nullable, so the client can send only what
 * it has. AllocationType is a plain enum, so it always has a value and falls back to its zero
 * value when absent.
 */
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.AssemblyOrder.Save
{
    public class AssemblyOrderItemSaveContract : ITargetNotes, ITargetOrderDescription
    {
        public long? Id { get; set; }

        public long? ItemId { get; set; }

        public long? ItemGroupItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal? Ordered { get; set; }

        public decimal? OrderedInGroup { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal? Amount { get; set; }

        public AllocationType AllocationType { get; set; }
        public IList<AssemblyOrderItemSaveContract> ChildItems { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public IList<OrderDescriptionDto> Descriptions { get; set; }
    }
}
