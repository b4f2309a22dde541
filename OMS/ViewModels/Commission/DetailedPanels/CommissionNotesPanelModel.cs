/*
 * Carries the entity id, entity type and a note-added callback into the commission notes panel.
 */
using OMS.Core.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.ViewModels.Commission.DetailedPanels
{
    public class CommissionNotesPanelModel
    {
        public long EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public Action OnNoteAdded { get; set; }
    }
}
