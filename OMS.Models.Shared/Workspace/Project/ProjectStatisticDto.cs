using OMS.Shared.Common.Enums.Workspaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Workspace.Project
{
    /// <summary>
    /// Widget value for one user; ProjectIds is filled from ProjectIdsString by Map.
    /// </summary>
    public class ProjectStatisticDto
    {
        public ProjectStatisticDto()
        {
            ProjectIds = new List<long>();
        }

        public WorkspaceWidgetType Type { get; set; }

        /// <summary>
        /// Semicolon(delimeter) separated Ids string got from database procedure
        /// </summary>
        [JsonIgnore]
        public string ProjectIdsString { get; set; }
        // For WorkspaceWidgetType.AvgWorkSpeed: 
        // Contains Completed project Ids for corresponding date range. Need to calculate widget test == Count (ids.Count)
        public IList<long> ProjectIds { get; set; }
        
        public string User { get; set; }
        public decimal? Total { get; set; }
        public double? TimeSpent { get; set; }

        /// <summary>
        /// Null or empty input gives an empty list.
        /// </summary>
        public void Map()
        {
            if (string.IsNullOrEmpty(ProjectIdsString))
            {
                ProjectIds = new List<long>();
                return;
            }
            // Example: "8;9" becomes [8, 9]; an empty segment such as in "8;;9" throws a
            // FormatException.
            ProjectIds = ProjectIdsString.Split(';').Select(x => Convert.ToInt64(x)).ToList();
        }
    }
}
