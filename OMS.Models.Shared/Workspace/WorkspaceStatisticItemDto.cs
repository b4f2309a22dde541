using Newtonsoft.Json;
using OMS.Shared.Common.Enums.Workspaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Workspace
{
    /// <summary>
    /// One widget value; ProjectIdsString arrives from the database and is turned into ProjectIds
    /// by Map.
    /// </summary>
    public class WorkspaceStatisticItemDto
    {
        public WorkspaceStatisticItemDto()
        {
            ProjectIds = new List<long>();
        }

        public WorkspaceWidgetType Type { get; set; }
        public int Count { get; set; }
        public decimal Total { get; set; }

        /// <summary>
        /// Semicolon(delimeter) separated Ids string got from database procedure
        /// </summary>
        [JsonIgnore]
        public string ProjectIdsString { get; set; }
        // For WorkspaceWidgetType.AvgWorkSpeed: 
        // Contains Completed project Ids for corresponding date range. Need to calculate widget test == Count (ids.Count)
        public IList<long> ProjectIds { get; set; }

        /// <summary>
        /// Call after loading; null or empty input gives an empty list rather than null.
        /// </summary>
        public void Map()
        {
            if (string.IsNullOrEmpty(ProjectIdsString))
            {
                ProjectIds = new List<long>();
                return;
            }
            // Example: "4;17;23" becomes [4, 17, 23]. A trailing ";" or a non-numeric part makes
            // Convert.ToInt64 throw, and the whole Map fails.
            ProjectIds = ProjectIdsString.Split(';').Select(x => Convert.ToInt64(x)).ToList();
        }
    }
}
