/*
 * Describes one project line in a workspace projects report: the customer contact, the assignee,
 * the current task and its status, and when the project last changed. Age, FlowIndex and FlowCount
 * are plain integers with no checks, so nothing here keeps FlowIndex within FlowCount or ties Age
 * to LastUpdate.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;


namespace OMS.Reports.DataSources.Workspaces
{
    [HighlightedClass]
    public class WorkspaceProjectsDataSourceItemRow 
    {
        [HighlightedMember]
        public string Title { get; set; }
        [HighlightedMember]
        public string CustomerName { get; set; }
        [HighlightedMember]
        public string Phone { get; set; }
        [HighlightedMember]
        public string Email { get; set; }
        [HighlightedMember]
        public string AssigneeName { get; set; }
        [HighlightedMember]
        public string Task { get; set; }
        [HighlightedMember]
        public string TaskStatus { get; set; }
        [HighlightedMember]
        public int Age { get; set; }
        [HighlightedMember]
        public DateTime? LastUpdate { get; set; }
        [HighlightedMember]
        public string ProjectType { get; set; }       
        [HighlightedMember]
        public int FlowIndex { get; set; }      
        [HighlightedMember]
        public int FlowCount { get; set; }
    }
}
