/*
 * Pairs a user with project ids. The raw UserId and nullable ProjectIdsString are hidden from
 * Newtonsoft JSON, leaving User and ProjectIds serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.User;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Project
{
    public class UserProjectsListDto
    {
        [JsonIgnore]
        public long UserId { get; set; }
        public UserDto User { get; set; }

        [JsonIgnore]
        public string? ProjectIdsString { get; set; }
        public IList<long> ProjectIds { get; set; }
    }
}
