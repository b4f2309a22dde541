/*
 * A named work station with an optional index and shortcut.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderStationDto : NameDescriptionDto
    {
        public Int32? Index {get;set;}
        public String? Shortcut {get;set;}
    }
}
