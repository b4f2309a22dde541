/*
 * One entry in an element's status history: date, the status object (its raw StatusId hidden from
 * JSON), the element by id and business object type, a user name and an Active flag.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using Newtonsoft.Json;
using System;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceStatusLogDto : BaseDto
    {
        public DateTime Date { get; set; }
        [JsonIgnore]
        public long StatusId { get; set; }
        public WorkspaceStatusListDto Status { get; set; }
        public long ElementId { get; set; }
        public BusinessObjectType ElementType { get; set; }
        public string UserName { get; set; }
        public bool Active { get; set; }
    }
}
