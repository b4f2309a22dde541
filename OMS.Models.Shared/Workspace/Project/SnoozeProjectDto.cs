/*
 * Pairs a project id with a nullable date.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Workspace.Project
{
    public class SnoozeProjectDto
    {
        public long ProjectId { get; set; }
        public DateTime? Date { get; set; }
    }
}
