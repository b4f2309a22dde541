/*
 * Named entity that bundles its notes, descriptions and tags in three lists. Like TargetNotesDto,
 * it implements ITargetNotes over a Notes list of OrderNoteDto.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Tags;

namespace OMS.Models.Shared.Notes
{
    public class FullDescriptionDto : NameDto, ITargetNotes
    {
        public IList<OrderNoteDto> Notes { get; set; }

        public IList<OrderDescriptionDto> Descriptions { get; set; }

        public IList<OrderTagDto> Tags { get; set; }
    }
}
