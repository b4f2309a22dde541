/*
 * Pairs an order, given by id and business object type, with the short form of a project.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace.Project
{
    public class LinkedProjectDto
    {
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
        public ProjectShortDto Project { get; set; }
    }
}
