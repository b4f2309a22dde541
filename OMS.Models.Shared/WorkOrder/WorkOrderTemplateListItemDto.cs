/*
 * A work order template row with its item id and description.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderTemplateListItemDto : NameDto
    {
        public Int64 ItemId {get;set;}
        public String? Description {get;set;}

        /// <summary>
        /// Displays the template by name; an unset name yields null.
        /// </summary>
        public override string ToString()
        {
            return this.Name!;
        }
    }
}
