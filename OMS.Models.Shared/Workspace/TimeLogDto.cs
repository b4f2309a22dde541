/*
 * One time log entry: date, task, start time, optional end time, source by id and type, optional
 * workspace and user. LoggedTo is nullable, so an entry can lack an end time.
 */
using System;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace
{
    public class TimeLogDto
    {
        public string Id { get; set; }

        public DateTime LogDate { get; set; }

        public string TaskName { get; set; }

        public DateTime LoggedFrom { get; set; }

        public DateTime? LoggedTo { get; set; }

        public long SourceId { get; set; }

        public BusinessObjectType SourceType { get; set; }

        public long? WorkspaceId { get; set; }

        public UserDto User { get; set; }
    }
}
