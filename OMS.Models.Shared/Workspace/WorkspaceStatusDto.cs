/*
 * Definition of a workspace status: category, color, position Index, type, default reminders and
 * main document types. Both lists arrive as JSON text in fields hidden from serialization. Parse
 * turns each non-empty one into its list and falls back to an empty list when the JSON is the
 * literal null.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Workspaces;
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceStatusDto : NameDto
    {
        /// <summary>
        /// Only DefaultReminders starts empty; DocumentTypes stays null until it is set or Parse
        /// finds non-empty DocumentTypesJson.
        /// </summary>
        public WorkspaceStatusDto()
        {
            DefaultReminders = new List<string>();
        }

        [JsonIgnore]
        public long WorkspaceCategoryId { get; set; }
        public WorkspaceCategoryDto WorkspaceCategory { get; set; }
        public string Color { get; set; }
        public int Index { get; set; }
        public WorkspaceStatusType Type { get; set; }
        public IList<string> DefaultReminders { get; set; }
        /// <summary>
        /// Main Document Types
        /// </summary>
        public IList<BusinessObjectType> DocumentTypes { get; set; }

        [JsonIgnore]
        public string DocumentTypesJson { get; set; }
        [JsonIgnore]
        public string DefaultRemindersJson { get; set; }

        /// <summary>
        /// The two lists are parsed one after the other. An empty DefaultRemindersJson skips only
        /// that list, but malformed JSON in it throws before DocumentTypes is read.
        /// </summary>
        public void Parse()
        {
            if (!string.IsNullOrEmpty(DefaultRemindersJson))
            {
                DefaultReminders = JsonConvert.DeserializeObject<List<string>>(DefaultRemindersJson) 
                                   ?? new List<string>();
            }
            if (!string.IsNullOrEmpty(DocumentTypesJson))
            {
                DocumentTypes = JsonConvert.DeserializeObject<List<BusinessObjectType>>(DocumentTypesJson) 
                                ?? new List<BusinessObjectType>();
            }
        }
    }
}
